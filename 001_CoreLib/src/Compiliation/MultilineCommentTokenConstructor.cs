/*
 * Recognizes a block comment at the current position and turns it into a comment token holding
 * only the inner text. On success the position ends just past the closing delimiter; on failure it
 * is left where the read began.
 */
using System.Text;

namespace CoreLib.Compiliation
{
    public class MultilineCommentTokenConstructor : TokenConstructor
    {
        private StringBuilder builder = new StringBuilder();

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            // A '/' as the last character, or a comment that is never closed, is declined, so the
            // tokenizer reports the position.
            if (nextPos + 1 < source.Length && source[nextPos] == '/' && source[nextPos + 1] == '*')
            {
                int start = nextPos;
                nextPos += 2;

                builder.Clear();
                while (nextPos + 1 < source.Length && (source[nextPos] != '*' || source[nextPos + 1] != '/'))
                {
                    builder.Append(source[nextPos]);
                    ++nextPos;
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
            token = null;
            return false;
        }
    }
}
