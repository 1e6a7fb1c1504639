/*
 * Collapses a run of whitespace characters into one WhitespaceToken. The token is marked
 * unimportant, so TokenizedData drops it unless told to keep such tokens.
 */
using System;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// A constructor that reads whitespaces from a source. It builds a WhitespaceToken.
    /// </summary>
    public sealed class WhitespaceTokenConstructor : TokenConstructor
    {
        private StringBuilder builder = new StringBuilder();

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            if (!char.IsWhiteSpace(source[nextPos]))
            {
                token = null;
                return false;
            }

            builder.Clear();

            // char.IsWhiteSpace also accepts '\n' and '\r', so one run can span line breaks within
            // a single source string. Example: "  \tx" from 0 gives a three-character token and
            // nextPos 3.
            while (nextPos < source.Length && char.IsWhiteSpace(source[nextPos]))
            {
                builder.Append(source[nextPos]);
                nextPos++;
            }

            token = new WhitespaceToken(builder.ToString());
            return true;
        }
    }

    /// <summary>
    /// Represents a group of whitespaces.
    /// </summary>
    public struct WhitespaceToken : IToken
    {
        public string Whitespace { get; private set; }

        public WhitespaceToken(string whitespace) : this()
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

        public TokenType Type
        {
            get { return TokenType.Whitespace; }
        }

        public bool IsImportant
        {
            get { return false; }
        }

        public string ShortRepresentation
        {
            // The short form is empty while the full form keeps the exact characters, so only
            // StringRepresentation reproduces the input.
            get { return ""; }
        }
    }
}
