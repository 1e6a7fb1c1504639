using System;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// A constructor that reads a multi-line comment from a source. It builds a MultilineCommentToken.
    /// </summary>
    public class MultilineCommentTokenConstructor : TokenConstructor
    {
        private StringBuilder builder = new StringBuilder();

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            // A '/' as the last character, or a comment that is never closed, is declined.
            if (nextPos + 1 < source.Length && source[nextPos] == '/' && source[nextPos + 1] == '*')
            {
                int start = nextPos;
                nextPos += 2;

                builder.Clear();
                while (nextPos + 1 < source.Length && (source[nextPos] != '*' || source[nextPos + 1] != '/'))
                {
                    builder.Append(source[nextPos]);
                    nextPos++;
                }
                if (nextPos + 1 >= source.Length)
                {
                    nextPos = start;
                    token = null;
                    return false;
                }

                nextPos += 2;

                token = new MultilineCommentToken(builder.ToString());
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
    /// A token that can be used to represent a multi-line comment.
    /// </summary>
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
            get { return @"/*" + Comment + @"*/"; }
        }

        public TokenType Type
        {
            get { return TokenType.MultiLineComment; }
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
