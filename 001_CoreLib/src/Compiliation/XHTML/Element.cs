/*
 * Holds a parsed XHTML node, with a key, an optional text value, attributes and an ordered child
 * list, and builds trees of these nodes from tokens in two ways. One Read walks a TokenizedReader,
 * recursing on each nested tag and consuming tokens up to the matching end tag. The other takes a
 * token list, strips the outer tags and splits the rest into ranges that it parses recursively.
 * Text runs become children keyed "-", and a lone text child is folded into Value. Write and
 * ToString render the tree back to indented markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.XHTML
{
    /// <summary>
    ///     represent an element of the XHTML parser
    /// </summary>
    public class Element : IEnumerable<Element>
    {
        #region Properties
        /// <summary>
        ///     gets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key { get; private set; }
        /// <summary>
        ///     gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }
        /// <summary>
        ///     gets the attributes that belong to this element.
        /// </summary>
        /// <value>The attributes.</value>
        public IDictionary<string, string> Attributes { get { return attributes; } }
        /// <summary>
        /// This is the live list, so callers that add or remove through it change the tree
        /// directly; lookups, enumeration and Write all read this same list.
        /// </summary>
        public List<Element> Children { get { return children; } }
        #endregion Properties
        #region Construction
        private Dictionary<string, string> attributes = new Dictionary<string, string> ();
        private List<Element> children = new List<Element> ();
        public Element (string key)
        {
            Key = key;
        }
        public Element (string key, string value)
        {
            Key = key;
            Value = value;
        }
        #endregion Construction
        #region Child Management
        #region Indexers
        /// <summary>
        /// Returns the first child with the given key, or null when none matches.
        /// </summary>
        public Element this[string key]
        {
            get
            {
                return Children.Find (element => element.Key == key);
            }
        }
        /// <summary>
        /// Matches the key and the "id" attribute exactly; children without an id never match, and
        /// the result is null if no child does.
        /// </summary>
        public Element this[string key, string id]
        {
            get
            {
                return Children.Find (element => element.Key == key && element.Attributes.ContainsKey ("id")
                                                 && element.Attributes["id"] == id);
            }
        }
        public Element this[string key, string id, string className]
        {
            get
            {
                return FindElement (key, id, className);
            }
        }
        /// <summary>
        /// index is 1-based: index 1 gives the first child with this key. Index 0 or below leaves
        /// the position at -1 and indexing throws, and too few matches stop the search at -1 and
        /// throw the same way.
        /// </summary>
        public Element this[string key, int index]
        {
            get
            {
                // Each pass resumes one past the previous match, so for children keyed a, b, a and
                // index 2 the first pass finds 0 and the second finds 2.
                int currentElementCount = -1;
                for (int i = 0; i < index; i++)
                {
                    currentElementCount = Children.FindIndex (currentElementCount + 1, element => element.Key == key);
                    if (currentElementCount == -1)
                        break;
                }
                return Children[currentElementCount];
            }
        }
        /// <summary>
        /// Each null argument acts as a wildcard, so FindElement(null, "main", null) returns the
        /// first child whose id is "main" whatever its key; a non-null id or className needs that
        /// attribute to be present and equal.
        /// </summary>
        public Element FindElement (string key, string id, string className)
        {
            return Children.Find (element => (key == null || element.Key == key) && (id == null || element.Attributes.ContainsKey ("id")
                                                         && element.Attributes["id"] == id) && (className == null || element.Attributes.ContainsKey ("class")
                                                         && element.Attributes["class"] == className));
        }

        public IEnumerable<Element> GetElements (string key)
        {
            return Children.Where (element => element.Key == key);
        }
        #endregion
        public bool IsEmptyElement
        {
            get
            {
                // Empty means no text (null or "") and no children; attributes are not considered.
                return Value.IsNullOrEmpty () && Children.Count == 0;
            }
        }
        #endregion Child Management
        #region Outputting, Reading and Writing
        public override string ToString ()
        {
            var builder = new StringBuilder ();
            // Renders the whole subtree starting at zero indentation.
            Write(builder, 0);
            return builder.ToString ();
        }

        public IEnumerator<Element> GetEnumerator ()
        {
            // Enumerating an element yields its direct children only, not deeper descendants.
            return Children.GetEnumerator ();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
        {
            return this.GetEnumerator ();
        }
        #endregion Outputting
        #region Read & Write
        // reader.MoveNext() -> begns on start token and ends on the end token allways.
        public static Element Read (TokenizedReader reader)
        {
            // A script token becomes a "script" element whose Value is the script text, and the
            // reader moves past that single token.
            if (reader.CurrentToken.Type == TokenType.Script) // Script
            {
                ScriptToken script = (ScriptToken)reader.CurrentToken;
                var se = new Element ("script", script.Script);
                foreach (var item in script.Attributes)
                    se.Attributes[item.Key] = item.Value;
                reader.MoveNext ();
                return se;
            }

            var tag = (TagToken)reader.CurrentToken;
            reader.MoveNext (); // moves to next token
            var element = new Element (tag.Key);
            // A pure end tag yields an empty element with no attributes; the reader has already
            // moved past it.
            if (tag.IsClosingTag && !tag.IsOpeningTag)
                return element;
            if (tag.Attributes != null)
                foreach (var attributeItem in tag.Attributes) // loads all of the elements attributes
                    element.Attributes[attributeItem.Key] = attributeItem.Value;
            // A tag that is both opening and closing is self-closing, so it gets attributes but no
            // content.
            if (tag.IsClosingTag) // just populated its attributes
                return element;
            var source = reader.Source;
            var found = false;
            // Looks ahead from the current position for an end tag with the same key. Without one,
            // the element is returned with no children and the reader sits just after the start
            // tag, so the tokens that follow are left for the caller.
            for (var i = reader.CurrentPosition; i < source.Count && !found; i++)
                if (source[i] is TagToken)
                {
                    var otag = (TagToken)source[i];
                    if (otag.IsClosingTag && !otag.IsOpeningTag
                        && otag.Key == tag.Key)
                        found = true;
                }
            if (!found)
                return element;
            while (true)
            {
                var token = reader.CurrentToken;
                // content
                if (token.Type == TokenType.Literal)
                {
                    reader.MoveNext(); // move to end token
                    // Literal text becomes a child keyed "-" that holds the token's short
                    // representation.
                    element.Children.Add (new Element("-", token.ShortRepresentation));
                    continue;
                }
                else if (token.Type == TokenType.Tag) // TagToken
                {
                    var endTag = (TagToken) token;

                    if (endTag.IsClosingTag && !endTag.IsOpeningTag && endTag.Key == tag.Key) // end token
                    {

                        // value-ready
                        if (element.Children.Count == 1 && element.Children[0].Key == "-")
                        {
                            // A single text child is folded into Value, so <b>hi</b> yields an
                            // element keyed b with Value "hi" and no children.
                            element.Value = element.Children[0].Value;
                            element.Children.Clear ();
                        }

                        reader.MoveNext (); // moves pass end token
                        return element; // finished :)
                    }
                    else // second tag
                    {
                        var foundEnd = false;
                        // This scan looks for the end tag of the parent element (tag.Key), not of
                        // the nested tag; if none remains, the parent is returned with the
                        // children gathered so far.
                        for (var i = reader.CurrentPosition; i < source.Count && !foundEnd; i++)
                            if (source[i] is TagToken)
                            {
                                var otag = (TagToken)source[i];
                                if (otag.IsClosingTag && !otag.IsOpeningTag
                                    && otag.Key == tag.Key)
                                    foundEnd = true;
                            }
                        if (!foundEnd)
                            return element;
                        // The recursive Read consumes the nested element's tokens and leaves the
                        // reader on the token after them.
                        element.Children.Add(Read(reader)); // children
                        continue;
                    }
                }
                else if (token.Type == TokenType.Script) // script
                {
                    element.Children.Add(Read(reader)); // children
                    continue;
                }
            }
        }

        public static Element Read (List<IToken> reader)
        {
            // The list is expected to hold exactly one element's tokens, starting at its start tag
            // or script token.
            if (reader[0].Type == TokenType.Script)
            {
                ScriptToken script = (ScriptToken)reader[0];
                var se = new Element ("script", script.Script);
                foreach (var item in script.Attributes)
                    se.Attributes[item.Key] = item.Value;
                System.Diagnostics.Debug.Assert(reader.Count == 1); // the whole thing should have already been verified
                return se;
            }

            var tag = (TagToken)reader[0];
            var element = new Element (tag.Key);
            if (tag.IsClosingTag && !tag.IsOpeningTag)
                return element;
            if (tag.Attributes != null)
                foreach (var attributeItem in tag.Attributes) // loads all of the elements attributes
                    element.Attributes[attributeItem.Key] = attributeItem.Value;
            if (tag.IsClosingTag) // just populated its attributes
                return element;

            var source = reader;
            if (source.Count == 1)
                return element; // just attributes

            // Tokens are removed from the list that was passed in, so the caller's list changes;
            // nested calls get copies from GetRange, which leaves this loop's list untouched.
            source.RemoveAt(0);
            // The last token is dropped only if it is the matching end tag; otherwise it stays and
            // is parsed as content.
            if (source[source.Count - 1] is TagToken)
            {
                var otag = (TagToken)source[source.Count - 1];
                if (otag.IsClosingTag && !otag.IsOpeningTag
                    && otag.Key == tag.Key)
                    source.RemoveAt(source.Count - 1);
            }

            for (var i = 0; i < source.Count; )
            {
                // content
                if (source[i] is XhtmlStringToken)
                {
                    element.Children.Add(new Element("-", source[i++].ShortRepresentation));
                    continue;
                }
                if (source[i] is ScriptToken)
                {
                    element.Children.Add(Read(new List<IToken>() { source[i++] }));
                    continue;
                }
                else // internal tag
                {
                    var ctag = (TagToken) source[i];

                    // Self-closing children and stray closing tags take one token.
                    if (ctag.IsClosingTag)
                    {
                        element.Children.Add(Read(source.GetRange(i, 1)));
                        i++;
                        continue;
                    }

                    // depth counts nested openings of the same key, and the end tag that brings it
                    // to -1 closes ctag. With remaining tokens <div>, <div>, </div>, </div> and i
                    // = 0, depth goes 1, 0, -1, so end = 3 and all four tokens form the child.
                    var depth = 0;
                    var end = source.Count - 1;
                    var foundEnd = false;
                    for (var c = i + 1; c < source.Count && !foundEnd; c++)
                        if (source[c] is TagToken)
                            {
                                var otag = (TagToken)source[c];
                                if (otag.Key == ctag.Key)
                                {
                                    // Self-closing tags with the same key neither open nor close a
                                    // level.
                                    if (otag.IsClosingTag && otag.IsOpeningTag)
                                        continue;
                                    if (otag.IsOpeningTag)
                                        depth++;
                                    if (otag.IsClosingTag)
                                    {
                                        depth--;
                                        if (depth == -1)
                                        {
                                            end = c;
                                            foundEnd = true;
                                        }
                                    }
                                }
                            }
                    // Without a matching end tag, the listed keys (compared upper-case) take a
                    // single token. Any other key keeps end at the last index, so everything from
                    // i onward becomes its child.
                    if (!foundEnd)
                    {
                        string matchKey = ctag.Key.ToUpper();
                        string[] elements = new[]{ "LINK", "META", "IMG", "P", "BR", "HR", "INPUT", "AREA" };
                        if (elements.Contains(matchKey))
                        {
                            element.Children.Add(Read(source.GetRange(i, 1)));
                            i++;
                            continue;
                        }
                    }
                    element.Children.Add(Read(source.GetRange(i, end-i+1))); // children
                    // Skips past the whole range that was handed to the child.
                    i = end+1;
                }
            }
            // value-ready
            if (element.Children.Count == 1 && element.Children[0].Key == "-")
            {
                // Folds a lone text child into Value, the same way the reader-based Read does.
                element.Value = element.Children[0].Value;
                element.Children.Clear ();
            }

            return element; // finished :)
        }

        public void Write (StringBuilder builder, int tab)
        {
            builder.Append('\t', tab);
            // Text children print their Value on its own line at the current indentation, with no
            // tag.
            if (Key == "-")
                builder.AppendLine(Value);
            else
            {
                builder.Append ('<').Append (Key);
                // Attribute values are written as stored, inside double quotes, with no escaping.
                if (Attributes.Count > 0)
                    foreach (var attrib in Attributes)
                        builder.Append (" " + attrib.Key + "=\"" + attrib.Value + "\"");

                // No children and a null Value give a self-closing tag; an empty-string Value
                // still gets an opening and a closing tag.
                if (Children.Count == 0 && Value == null)
                    builder.AppendLine("/>");
                else
                {
                    builder.Append(">");
                    // A Value is written inline between the tags, and any children are then not
                    // written.
                    if (Value != null)
                        builder.Append(Value).Append("</").Append(Key).AppendLine(">");
                    else
                    {
                        // Children go on their own lines one tab deeper, and the closing tag is
                        // indented to match the opening one.
                        builder.AppendLine();
                        if (Children.Any(child => child.Key == "-"))
                            Children.ForEach(child => child.Write(builder, tab + 1));
                        else
                            Children.ForEach(child => child.Write(builder, tab + 1));
                        builder.Append('\t', tab);
                        builder.AppendLine("</" + Key + ">");
                    }
                }
            }
        }

        #endregion Read & Write
        /// <summary>
        /// True for the text-node key "-" and for an empty key.
        /// </summary>
        public bool Tagged { get { return Key.Length == 0 || Key == "-"; } }
        /// <summary>
        /// Unlike Write, this adds no indentation and keeps text on the tag's line, but each
        /// attribute is followed by a space and the opening tag still ends with a newline.
        /// </summary>
        private void WriteInline(StringBuilder builder)
        {
            if (Key == "-")
                builder.Append (Value);
            else
            {
                builder.Append ('<').Append (Key);
                if (Attributes.Count > 0)
                {
                    builder.Append (' ');
                    foreach (var item in Attributes)
                        builder.Append (item.Key).Append ("=\"").Append (item.Value).Append ("\" ");
                }
                if (Children.Count== 0 && Value == null)
                    builder.AppendLine ("/>");
                else
                {
                    builder.AppendLine (">");
                    if (Value != null)
                        builder.Append (Value);
                    else
                        Children.ForEach (child => child.WriteInline (builder));
                    builder.Append ("</" + Key + ">");
                }
            }
        }
    }
}
