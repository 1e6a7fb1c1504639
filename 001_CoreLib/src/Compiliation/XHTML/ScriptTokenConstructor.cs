/*
 * Reads a tag from the source and, when it is an opening script tag, collects everything up to the
 * closing script tag into one ScriptToken that carries the opening tag's attributes. Any other tag
 * is passed through unchanged, while a lone closing script tag or a failed tag read makes the read
 * fail. The body is built from successive XHTML string tokens, so nextPos moves across the source
 * as the pieces are consumed.
 */
using System;
using System.Collections.Generic;

namespace CoreLib.Compiliation.XHTML
{
    public sealed class ScriptTokenConstructor : TokenConstructor
    {
        /// <summary>
        /// Both readers are kept per instance and reused on every ReadToken call.
        /// </summary>
        TagTokenConstructor tagReader = new TagTokenConstructor();
        XhtmlStringTokenConstructor xhtmlTokenCtor = new XhtmlStringTokenConstructor();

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
                    // A self-closing script, such as one that loads a source, has no content.
                    if (openingTag.IsClosingTag)
                    {
                        token = new ScriptToken("", openingTag.Attributes);
                        return true;
                    }
                    List<string> scriptTokens = new List<string>();
                    // A script without a closing tag runs to the end of the source. The closing
                    // tag is matched ignoring case.
                    while (nextPos < source.Length && string.Compare(source, nextPos, "</script>", 0, 9, StringComparison.OrdinalIgnoreCase) != 0)
                    {

                        if (xhtmlTokenCtor.ReadToken(source, ref nextPos, out token))
                        {
                            // When the string reader fails or returns an empty token, a "<" is
                            // recorded in its place and nextPos moves by one, so the loop keeps
                            // advancing.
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
                    // Steps over the 9 characters of "</script>"; when the loop stopped at the end
                    // of the source instead, Min keeps nextPos at source.Length rather than 9 past
                    // it.
                    nextPos = Math.Min(nextPos + 9, source.Length);
                    return true;
                }
                else
                {
                    // Non-script tags are returned as read, so this constructor also serves as a
                    // general tag reader.
                    token = tagToken;
                }
                return true;
            }

            token = null;
            return false;
        }
    }
}
