/*
 * Represents one parsed XHTML tag as a token of type 20001 and rebuilds its markup from the key
 * and attributes. The tag may be opening, closing, or self-closing when both flags are set.
 * Attribute values are written between double quotes exactly as stored. ToString and
 * StringRepresentation give the same text, while ShortRepresentation gives only the tag name.
 */
using System.Collections.Generic;
using System.Text;

namespace CoreLib.Compiliation.XHTML
{
    public struct TagToken : IToken
    {
        /// <summary>
        /// Bit 0 holds the opening flag and bit 1 the closing flag.
        /// </summary>
        private ByteFlag flags;
        public string Key { get; private set; }
        /// <summary>
        /// Gets whether the tag is an opening tag, or an ending tag (if not the other one).
        /// </summary>
        public bool IsOpeningTag
        {
            get { return flags[0]; }
            private set { flags[0] = value; }
        }
        public bool IsClosingTag
        {
            get { return flags[1]; }
            private set { flags[1] = value; }
        }
        //Parameters-only relevant to opening tags
        public Dictionary<string, string> Attributes { get; private set; }
        /// <summary>
        /// Chaining to this() zeroes the struct, so the auto-property setters and the flags can be
        /// assigned inside a struct constructor.
        /// </summary>
        public TagToken(string key, bool isOpeningTag, bool isClosingTag, Dictionary<string, string> attributes) : this()
        {
            Key = key;
            IsOpeningTag = isOpeningTag;
            IsClosingTag = isClosingTag;
            Attributes = attributes;
        }
        public override string ToString()
        {
            return StringRepresentation;
        }

        public string StringRepresentation
        {
            get
            {
                // Both flags mean a self-closing tag: key br with attribute id x gives <br
                // id="x"/>. A tag with neither flag falls through and is written like an opening
                // tag.
                if (IsOpeningTag && IsClosingTag)
                {
                    if (Attributes == null || Attributes.Count == 0) return '<' + Key + "/>";
                    StringBuilder sb = new StringBuilder(50);
                    sb.Append('<').Append(Key);
                    foreach (var item in Attributes)
                    {
                        sb.Append(' ').Append(item.Key).Append("=\"").Append(item.Value).Append('"');
                    }
                    sb.Append("/>");
                    return sb.ToString();
                }
                if (IsClosingTag) return "</" + Key + '>';
                if (Attributes == null || Attributes.Count == 0) return '<' + Key + '>';
                {
                    StringBuilder sb = new StringBuilder(50);
                    sb.Append('<').Append(Key);
                    foreach (var item in Attributes)
                    {
                        sb.Append(' ').Append(item.Key).Append("=\"").Append(item.Value).Append('"');
                    }
                    sb.Append('>');
                    return sb.ToString();
                }
            }
        }

        public int Type => 20001;
        public bool IsImportant => true;
        public string ShortRepresentation { get { return Key; } }
    }
}
