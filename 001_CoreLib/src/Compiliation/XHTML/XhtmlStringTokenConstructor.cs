/*
 * Reads plain text up to the next '<' into one literal token, handing each '&' sequence to the
 * entity converter, which decodes it and moves the position on.
 */
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.XHTML
{
    public sealed class XhtmlStringTokenConstructor : TokenConstructor
    {
        StringBuilder builder = new StringBuilder(100);

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            char current = source[nextPos];

            builder.Clear();
            // Stops before '<' or at the end of source. Returns false when no text was read.
            while (nextPos < source.Length && ((current = source[nextPos]) != '<'))
            {
                ++nextPos;
                if (current == '&')
                {
                    // The position already points past the '&' here, so the converter starts on
                    // the entity body and advances the shared position past it.
                    builder.Append(EntityConverter.GetEntityChar(source, ref nextPos));
                }
                else
                {
                    builder.Append(current);
                }
            }

            token = new XhtmlStringToken(builder.ToString());

            return builder.Length != 0;
        }
    }
}
