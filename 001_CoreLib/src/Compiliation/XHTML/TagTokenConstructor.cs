/*
 * Reads one tag starting at a '<', turns it into a TagToken and moves nextPos past it. A '<'
 * followed by '/' or '\' is read as a closing tag name. Anything else is split into pieces by a
 * fixed list of smaller constructors until '>' appears. Those pieces are then sorted by position
 * into the tag name, the attributes and a self-closing flag. A position that no piece constructor
 * matches throws TokenMatchNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CoreLib.Compiliation.XHTML
{
    public sealed class TagTokenConstructor : TokenConstructor
    {
        private StringTokenConstructor stringTokenCtor = new StringTokenConstructor();
        private QuotedStringTokenConstructor quotedCtor = new QuotedStringTokenConstructor();
        private SingleQuotedStringTokenConstructor singleQuotedCtor = new SingleQuotedStringTokenConstructor();
        private SimpleTokenConstructor equalsCtor = new SimpleTokenConstructor('=', 30);
        private WhitespaceTokenConstructor whitespaceCtor = new WhitespaceTokenConstructor();
        private SimpleTokenConstructor closeAngleCtor = new SimpleTokenConstructor('>', 34);
        private SimpleTokenConstructor forwardSlashCtor = new SimpleTokenConstructor('/', 35);
        private SimpleTokenConstructor backSlashCtor = new SimpleTokenConstructor('\\', 36);

        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            if (source[nextPos] != '<')
            {
                token = null;
                return false;
            }

            nextPos++;
            if (source[nextPos] == '\\' || source[nextPos] == '/')
            {
                nextPos++;
                IToken tagName;
                stringTokenCtor.ReadToken(source, ref nextPos, out tagName);
                // One character is skipped after the name, so the closing form expects '>' right
                // after it, as in </p>.
                nextPos++;
                token = new TagToken(tagName.ShortRepresentation, false, true, null);
                return true;
            }
            List<IToken> pieces = new List<IToken>();
            IToken tempToken;
            while (true)
            {
                // Order matters: the first constructor that matches wins and advances nextPos, and
                // '>' is tried only after all the others fail.
                if (stringTokenCtor.ReadToken(source, ref nextPos, out tempToken)
                        || singleQuotedCtor.ReadToken(source, ref nextPos, out tempToken)
                        || quotedCtor.ReadToken(source, ref nextPos, out tempToken)
                        || equalsCtor.ReadToken(source, ref nextPos, out tempToken)
                        || whitespaceCtor.ReadToken(source, ref nextPos, out tempToken)
                        || forwardSlashCtor.ReadToken(source, ref nextPos, out tempToken)
                        || backSlashCtor.ReadToken(source, ref nextPos, out tempToken))
                {
                    pieces.Add(tempToken);
                }
                else if (closeAngleCtor.ReadToken(source, ref nextPos, out tempToken))
                {
                    pieces.Add(tempToken);
                    break;
                }
                else throw new TokenMatchNotFoundException(nextPos, new List<TokenConstructor>() {
                    stringTokenCtor, quotedCtor, equalsCtor, whitespaceCtor, closeAngleCtor,
                    singleQuotedCtor, backSlashCtor }, source, pieces, true);
            }
            // After this filter the tag name must be first and '>' last, because the next lines
            // take them off by position.
            pieces.RemoveAll(item => !item.IsImportant);
            // A forward slash anywhere marks the tag as self-closing. The slash is then taken to
            // be the piece just before '>', and it is removed as well.
            bool isEndTag = pieces.FindIndex(item => item.Type == 35) != -1;
            string key;
            key = pieces[0].ShortRepresentation;
            pieces.RemoveAt(0);
            pieces.RemoveAt(pieces.Count - 1);
            if (isEndTag)
            {
                pieces.RemoveAt(pieces.Count - 1);
            }
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            for (int i = 0; i < pieces.Count; )
            {
                // A piece followed by '=' takes the piece after the '=' as its value, so a name
                // with '=' must have a value piece after it. A lone name maps to itself: <input
                // disabled> gives disabled=disabled.
                if (i + 1 < pieces.Count && pieces[i + 1].Type == 30)
                {
                    string left = pieces[i].ShortRepresentation, right = pieces[i + 2].ShortRepresentation;
                    Debug.Assert(!attributes.ContainsKey(left));
                    attributes[left] = right;
                    i += 3;
                }
                else
                {
                    attributes[pieces[i].ShortRepresentation] = pieces[i].ShortRepresentation;
                    i++;
                }
            }
            // Self-closing tags get both flags, so TagToken writes them back with '/>'.
            token = new TagToken(key, true, isEndTag, attributes);
            return true;
        }
    }
}
