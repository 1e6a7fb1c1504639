using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// Reads a pointer, "$name", that the reader replaces with the tokens of the define of that name.
    /// </summary>
    public sealed class PointerTokenConstructor : TokenConstructor
    {
        private StringBuilder builder = new StringBuilder();

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            if (source[nextPos] == '$')
            {
                nextPos++;

                builder.Clear();
                while (nextPos < source.Length && (char.IsLetterOrDigit(source[nextPos]) || StringTokenConstructor.SpecialChars.Contains(source[nextPos])))
                {
                    builder.Append(source[nextPos]);
                    nextPos++;
                }

                token = new PointerToken(builder.ToString());
                return true;
            }

            token = null;
            return false;
        }
    }

    /// <summary>
    /// A pointer to a define; its type is 10000.
    /// </summary>
    public struct PointerToken : IToken
    {
        private string name;

        public PointerToken(string name)
        {
            this.name = name;
        }

        public string StringRepresentation
        {
            get { return "$" + name; }
        }

        public int Type
        {
            get { return 10000; }
        }

        public bool IsImportant
        {
            get { return true; }
        }

        public string ShortRepresentation
        {
            get { return name; }
        }

        public override string ToString()
        {
            return StringRepresentation;
        }
    }
}
