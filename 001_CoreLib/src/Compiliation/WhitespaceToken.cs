/*
 * Token value for a run of whitespace: it prints back the exact characters it holds, but its short
 * form is empty and it is marked as not important.
 */
using System;

namespace CoreLib.Compiliation
{
    public struct WhitespaceToken : IToken
    {
        public string Whitespace { get; private set; }

        public WhitespaceToken(string whitespace)
            : this()
        {
            this.Whitespace = whitespace;
        }

        public override string ToString()
        {
            return StringRepresentation;
        }

        public string StringRepresentation
        {
            get { return Whitespace; }
        }

        public int Type
        {
            get { return CommonTokenTypes.Whitespace; }
        }

        public bool IsImportant
        {
            get { return false; }
        }

        public string ShortRepresentation
        {
            get { return ""; }
        }
    }
}
