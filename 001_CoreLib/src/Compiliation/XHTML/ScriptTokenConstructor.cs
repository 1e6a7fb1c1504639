using System.Collections.Generic;

namespace CoreLib.Compiliation.XHTML
{
    public sealed class ScriptTokenConstructor : TokenConstructor
    {
        TagTokenConstructor tagReader = new TagTokenConstructor();
        XhtmlStringTokenConstructor xhtmlTokenCtor = new XhtmlStringTokenConstructor();

        /// <summary>
        /// Reads a tag. For an opening script tag, the content up to the literal "&lt;/script&gt;"
        /// is gathered into one ScriptToken and the closing tag is consumed. Any other tag is
        /// returned unchanged.
        /// </summary>
        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            IToken tagToken;

            if (tagReader.ReadToken(source, ref nextPos, out tagToken))
            {
                if (tagToken.ShortRepresentation == "script")
                {
                    var openingTag = (TagToken)tagToken;
                    if (openingTag.IsClosingTag && !openingTag.IsOpeningTag)
                    {
                        token = null;
                        return false;
                    }
                    List<string> scriptTokens = new List<string>();
                    // Substring throws if fewer than 9 characters remain, so a script without a
                    // closing tag ends in an exception. The closing tag is matched
                    // case-sensitively.
                    while (source.Substring(nextPos, 9) != "</script>")
                    {

                        if (xhtmlTokenCtor.ReadToken(source, ref nextPos, out token))
                        {
                            // A token with an empty representation, or a failed read, is treated
                            // as a literal '<' and skipped one character, so the loop always moves
                            // forward.
                            if (token.ShortRepresentation == "")
                            {
                                scriptTokens.Add("<");
                                nextPos++;
                            }
                            else
                            {
                                scriptTokens.Add(token.ShortRepresentation);
                            }
                        }
                        else
                        {
                            scriptTokens.Add("<");
                            nextPos++;
                        }
                    }
                    token = new ScriptToken(string.Join("", scriptTokens.ToArray()), ((TagToken)tagToken).Attributes);
                    nextPos += 9;
                    return true;
                }
                else
                {
                    token = tagToken;
                }
                return true;
            }

            token = null;
            return false;
        }
    }
}
