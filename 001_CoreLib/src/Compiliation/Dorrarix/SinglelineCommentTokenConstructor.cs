/*
 * Reads a comment that starts with '#' and runs to the end of the line. It produces an unimportant
 * token that keeps only the text after '#'. TokenizedData drops unimportant tokens unless
 * keepUnimportant is set, so by default these comments do not reach the token list.
 */
using System;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// A constructor that reads a single-line comment from a source. It builds a SinglelineCommentToken.
    /// </summary>
    public sealed class SinglelineCommentTokenConstructor : TokenConstructor
    {
        private StringBuilder builder = new StringBuilder();

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            if (source[nextPos] == '#')
            {
                nextPos++;

                builder.Clear();
                // The '\n' itself is not consumed and is left for the next constructor; a line
                // without one is read to its end. Example: "#hi\nx" gives Comment "hi" and nextPos
                // 3.
                while (nextPos < source.Length && source[nextPos] != '\n')
                {
                    builder.Append(source[nextPos]);
                    nextPos++;
                }

                token = new SinglelineCommentToken(builder.ToString());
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
    /// A token that can be used to represent a singleline comment.
    /// </summary>
    public struct SinglelineCommentToken : IToken
    {
        public string Comment { get; private set; }

        public SinglelineCommentToken(string comment)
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
            // Prefixing '#' rebuilds the source text, without any line break.
            get { return "#" + Comment; }
        }


        public TokenType Type
        {
            get { return TokenType.SingleLineComment; }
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
