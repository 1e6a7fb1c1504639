/*
 * Reads double-quoted text into a QuoteToken. Its short form is the text without quotes and its
 * full form adds them back. No escape sequence is recognized, so the first '"' after the opening
 * one always ends the token.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace CoreLib.Compiliation.Dorrarix
{
    public class QuoteTokenConstructor : TokenConstructor
    {
        private StringBuilder builder = new StringBuilder();

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            // source[nextPos] is read without a bounds test, so nextPos must lie inside the
            // string.
            if (source[nextPos] == '"')
            {
                int start = nextPos;
                nextPos++;

                builder.Clear();
                // An empty quote gives an empty token; a quote that is never closed is declined.
                while (nextPos < source.Length && source[nextPos] != '"')
                {
                    builder.Append(source[nextPos]);
                    nextPos++;
                }
                if (nextPos >= source.Length)
                {
                    // Restoring the start offset leaves the cursor unmoved on failure, so the next
                    // constructor can try the same position.
                    nextPos = start;
                    token = null;
                    return false;
                }

                // Skips the closing quote. Example: "\"ab\" x" from 0 gives contents ab and
                // nextPos 4.
                nextPos++;

                token = new QuoteToken(builder.ToString());
                return true;
            }
            else
            {
                token = null;
                return false;
            }
        }
    }

    public struct QuoteToken : IToken
    {
        private string innerData;

        public QuoteToken(string contents)
        {
            this.innerData = contents;
        }

        public string StringRepresentation
        {
            get { return @"""" + innerData + @""""; }
        }

        public TokenType Type
        {
            get { return TokenType.Quote; }
        }

        public bool IsImportant
        {
            get { return true; }
        }

        public string ShortRepresentation
        {
            get { return innerData; }
        }

        public override string ToString()
        {
            return StringRepresentation;
        }
    }
}
