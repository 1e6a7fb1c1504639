using System.Text;

namespace CoreLib.Compiliation
{
    public class MultilineCommentTokenConstructor : TokenConstructor
    {
        private StringBuilder builder = new StringBuilder();

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            // When the first character is '/', at least one more character must follow nextPos.
            if (source[nextPos] == '/' && source[nextPos + 1] == '*')
            {
                nextPos += 2;

                builder.Clear();
                while (source[nextPos] != '*' || source[nextPos + 1] != '/')
                {
                    builder.Append(source[nextPos]);
                    ++nextPos;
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
