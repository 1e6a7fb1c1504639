/*
 * Gathers the longest run of whitespace from the current position into one whitespace token,
 * leaving the position on the first non-whitespace character or at the end of the source.
 */
using System;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation
{
    public sealed class WhitespaceTokenConstructor : TokenConstructor
    {
        private StringBuilder builder = new StringBuilder();

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            if (char.IsWhiteSpace(source[nextPos]) == false)
            {
                token = null;
                return false;
            }

            builder.Clear();
            // Spaces, tabs and newlines join the same token: for " \t\nx" the token holds three
            // characters and the position ends on 'x'.
            while (nextPos < source.Length && char.IsWhiteSpace(source[nextPos]))
            {
                builder.Append(source[nextPos]);
                ++nextPos;
            }

            token = new WhitespaceToken(builder.ToString());
            return true;
        }
    }
}
