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
            // Reading one character ahead needs at least two characters. A '/' as the last
            // character throws here when this constructor runs before the others.
            if (source[nextPos] == '/' && source[nextPos + 1] == '*')
            {
                nextPos += 2;

                builder.Clear();
                do
                {
                    builder.Append(source[nextPos]);
                    nextPos++;
                } while (source[nextPos] != '*' || source[nextPos + 1] != '/');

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
