/*
 * Matches one fixed character and returns a preset token for it.
 */
namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// A constructor that optimizes for one char and one char output.
    /// </summary>
    public sealed class SimpleTokenConstructor : TokenConstructor
    {
        private IToken ret;
        private char search;

        /// <summary>
        /// On a match, the token given to the constructor is returned and the cursor advances by
        /// exactly one. source[nextPos] is read without a bounds check, so nextPos must be inside
        /// the string.
        /// </summary>
        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            if (source[nextPos] == search)
            {
                nextPos++;
                token = ret;
                return true;
            }
            else
            {
                token = null;
                return false;
            }
        }

        public SimpleTokenConstructor(char search, IToken ret)
        {
            this.search = search;
            this.ret = ret;
        }

        public override string ToString()
        {
            // Appending the searched character lets the no-match exception's Data tell these
            // constructors apart.
            return base.ToString() + " searching " + search;
        }
    }
}
