/*
 * Reads the longest run of letters, digits, '-', '.' and '_' into a StringToken, an important
 * token whose full and short forms are both that run. The first character is tested before the
 * loop, so a non-matching position is declined without moving the cursor.
 */
using System;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// A constructor that reads a string from a source. It builds a StringToken.
    /// </summary>
    public sealed class StringTokenConstructor : TokenConstructor
    {
        /// <summary>
        /// Characters allowed inside a word besides letters and digits, so "a.b-c_1" is read as one
        /// token.
        /// </summary>
        private static readonly char[] specialChars = new char[]{
            '-', '.', '_'
        };

        private StringBuilder builder = new StringBuilder(100);

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            var current = source[nextPos];

            if (char.IsLetterOrDigit(current) || specialChars.Contains(current))
            {
                builder.Clear();

                // Stops at the first other character or at the end of the string. Example: "ab.c
                // d" from 0 yields "ab.c" and leaves nextPos at 4, on the space.
                while (nextPos < source.Length && (char.IsLetterOrDigit(source[nextPos]) || specialChars.Contains(source[nextPos])))
                {
                    builder.Append(source[nextPos]);
                    nextPos++;
                }

                token = new StringToken(builder.ToString());
                return true;
            }
            else
            {
                token = null;
                return false;
            }
        }
    }

    /// <summary>
    /// A token that can be used to represent a static string.
    /// </summary>
    public struct StringToken : IToken
    {
        private string contents;

        public StringToken(string contents)
        {
            this.contents = contents;
        }

        public string StringRepresentation
        {
            get { return contents; }
        }

        public TokenType Type
        {
            get { return TokenType.String; }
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
