/*
 * Literal token for the text between markup tags, holding the already-decoded characters; it is
 * important, and both its full and short forms are that same text.
 */
using System;

namespace CoreLib.Compiliation.XHTML
{
    public struct XhtmlStringToken : IToken
    {
        string contents;

        public XhtmlStringToken(string contents)
        {
            this.contents = contents;
        }

        public string StringRepresentation
        {
            get { return contents; }
        }

        public int Type
        {
            get { return TokenType.Literal; }
        }

        public bool IsImportant
        {
            get { return true; }
        }

        public string ShortRepresentation
        {
            get { return contents; }
        }

        public override string ToString()
        {
            return StringRepresentation;
        }
    }
}
