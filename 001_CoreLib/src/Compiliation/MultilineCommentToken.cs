/*
 * Token value for a block comment: it stores only the text between the delimiters, reports the
 * shared comment token type, and is marked as not important.
 */
using System;

namespace CoreLib.Compiliation
{
    public struct MultilineCommentToken : IToken
    {
        public string Comment { get; private set; }

        public MultilineCommentToken(string comment)
            : this()
        {
            this.Comment = comment;
        }

        public override string ToString()
        {
            return StringRepresentation;
        }

        public string StringRepresentation
        {
            // Rewraps the stored text in its delimiters, so the token prints back as it appeared
            // in the source.
            get { return "/*" + Comment + "*/"; }
        }

        public int Type
        {
            get { return CommonTokenTypes.Comment; }
        }

        public bool IsImportant
        {
            get { return false; }
        }

        public string ShortRepresentation
        {
            get { return Comment; }
        }
    }
}
