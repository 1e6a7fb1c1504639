/*
 * Reads one unquoted word or one quoted javascript: value from XHTML-like source, starting at
 * nextPos. A word starts with a letter, digit or one of the beginChars, and runs until whitespace,
 * '>', '=' or a "/>" pair, which are left unread. The same builder is reused across calls and
 * cleared for each token. StringToken is the value type that carries the text read.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.XHTML
{
    public sealed class StringTokenConstructor : TokenConstructor
    {
        private StringBuilder builder;
        /// <summary>
        /// The specialChars end a word, while the beginChars are the non-alphanumeric characters
        /// allowed to start one.
        /// </summary>
        private static readonly char[] specialChars;
        private static readonly char[] beginChars;
        public StringTokenConstructor()
        {
            this.builder = new StringBuilder(100);
        }

        public static ReadOnlyCollection<char> SpecialChars { get; private set; }
        static StringTokenConstructor()
        {
            specialChars = new char[] { '>', '=' };
            beginChars = new char[] { '_', '+', '.', '#' };
            SpecialChars = new ReadOnlyCollection<char>(specialChars);
        }

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            char currChar = source[nextPos];

            // A quoted javascript: value is read with parentheses counted, so quotes inside calls
            // do not end it. Trace: for "javascript:f(")" the inner quote sits at depth 1 and is
            // kept, and the last quote, at depth 0, ends the token as javascript:f(").
            if (nextPos + 12 < source.Length
                && source.Substring(nextPos, 12) == "\"javascript:")
            {
                // This skips the opening quote so that it is not part of the token.
                nextPos++;
                //Move past hyperlink javascript to allow break characters and quotes
                builder.Clear();

                int bracketCheck = 0;
                while (nextPos < source.Length)
                {
                    if (source[nextPos] == '(')
                        bracketCheck++;
                    else if (source[nextPos] == ')')
                        bracketCheck--;
                    else if (source[nextPos] == '\"')
                    {
                        // The closing quote is consumed but not appended.
                        if (bracketCheck == 0)
                        {
                            nextPos++;
                            token = new StringToken(builder.ToString());
                            return true;
                        }
                    }
                    builder.Append(source[nextPos++]);
                }
            }

            // If a javascript: value has no closing quote, nextPos is left at the end of source.
            // currChar is still the opening quote, so this test fails and false is returned.
            if (char.IsLetterOrDigit(currChar) || beginChars.Contains(currChar))
            {
                builder.Clear();
                while (nextPos < source.Length
                    && !char.IsWhiteSpace(source[nextPos])
                    && !specialChars.Contains(source[nextPos])
                    && !(nextPos + 1 < source.Length && source[nextPos] == '/' && source[nextPos + 1] == '>'))
                    builder.Append(source[nextPos++]);

                token = new StringToken(builder.ToString());

                return builder.Length != 0;
            }
            else
            {
                // Here nextPos is unchanged, so the caller can try another reader at the same
                // spot.
                token = null;
                return false;
            }
        }
    }

    /// <summary>
    /// Both StringRepresentation and ShortRepresentation return the same text. For
    /// default(StringToken), that text is null.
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

        public int Type
        {
            get { return 20; }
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
