/*
 * Holds one key/value pair in a tree of TreeParts, parses it from three tokens and writes it back
 * out. NextIsLeaf checks that the next tokens are a string key, an equals sign and a string or
 * quoted value. MakeLeaf then takes three tokens, checks only the middle one and builds the leaf.
 * The save methods pass the value through DecorateValue so that it can be read back.
 */
using System;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.Dorrarix
{
    public sealed class Leaf : TreePart
    {
        public string Value { get; private set; }
        public Leaf(string key, string value)
            : base(key)
        {
            Value = value;
        }
        public override void GetSaveString(ref StringBuilder parts, int depth)
        {
            for (var i = 0; i < depth; i++)
                parts.Append("\t");
            parts.Append(Key);
            parts.Append(" = ");
            parts.Append(DecorateValue());
            parts.Append("\r\n");
        }
        private string DecorateValue()
        {
            // The value is quoted if any character is neither a letter or digit nor in
            // SpecialChars, so "abc12" is written bare. Double quotes are escaped whether or not
            // the value ends up quoted.
            var containsWeirdChars = Value.Any(ch => !char.IsLetterOrDigit(ch) && !StringTokenConstructor.SpecialChars.Contains(ch));
            var newValue = Value.Replace("\"", "\\\"");
            if (containsWeirdChars)
                return "\"" + newValue + "\"";
            return newValue;
        }
        public void GetShortSaveString(StringBuilder builder)
        {
            builder.Append(Key + "=" + DecorateValue());
        }
        public static Leaf MakeLeaf(TokenizedReader reader)
        {
            var next = reader.AdvanceNext(3);
            if (!(next[1].Type == CommonTokenTypes.EqualsSign))
                throw new UnexpectedSymbolException();
            var key = next[0];
            var value = next[2];
            return new Leaf(key.ShortRepresentation, value.ShortRepresentation);
        }
        public static bool NextIsLeaf(TokenizedReader reader)
        {
            var next = reader.GetNext(3);
            if (next == null)
                return false;
            var key = next[0];
            var sep = next[1];
            var value = next[2];
            if (key == null || sep == null || value == null)
                return false;
            return key.Type == CommonTokenTypes.String
                   && sep.Type == CommonTokenTypes.EqualsSign
                   && (value.Type == CommonTokenTypes.QuotedString || value.Type == CommonTokenTypes.String);
        }

        public override void GetDebugString(ref StringBuilder source, int depth)
        {
            // Debug output indents five spaces per depth level and shows the raw Value without
            // quoting or escaping.
            var pre = new string(' ', 5 * depth);
            source.AppendLine(pre + "Leaf { Key: \"" + Key + "\" Value: \"" + Value + "\" }");
        }
        
    }
}
