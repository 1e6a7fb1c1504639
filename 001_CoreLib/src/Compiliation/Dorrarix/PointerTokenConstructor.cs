namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// Reads a pointer, "$name", that the reader replaces with the tokens of the define of that name.
    /// </summary>
    public sealed class PointerTokenConstructor : TokenConstructor
    {
        private StringTokenConstructor names = new StringTokenConstructor();

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            // The name after '$' is read as a bare word is.
            int namePos = nextPos + 1;
            IToken name;
            if (source[nextPos] == '$' && namePos < source.Length && names.ReadToken(source, ref namePos, out name))
            {
                nextPos = namePos;
                token = new PointerToken(name.ShortRepresentation);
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
