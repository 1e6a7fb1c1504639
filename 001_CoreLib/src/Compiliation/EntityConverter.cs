/*
 * Decodes one character entity from a string and escapes '&' and '<' for XML output. GetEntityChar
 * expects pos to point at the entity name just after the '&'. On success it moves pos past the
 * ';'. When it cannot decode, it returns a literal '&' and leaves pos where it was, so the caller
 * can carry on from there.
 */
using System;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation
{
    public static class EntityConverter
    {
        public static char GetEntityChar(string source, ref int pos)
        {
            int endPos = source.IndexOf(';', pos);

            // When there is no ';', endPos is -1, so the length test alone would pass. Names
            // longer than 10 characters are also refused.
            if (endPos - pos > 10 || endPos == -1)
                return '&';

            string entity = source.Substring(pos, endPos - pos);
            int oldPos = pos;
            // Here pos is moved before the name is matched, so each failure path puts oldPos back.
            pos = endPos + 1;

            if (entity.Length > 0 && entity[0] == '#')
            {
                int val;
                // Numeric entities are decimal only, so "&#x41;" fails to parse and gives a
                // literal '&'.
                if (Int32.TryParse(entity.Substring(1),out val))
                    return (char)val;
                pos = oldPos;
                return '&';
            }

            switch (entity)
            {
                case "amp": return '&';
                case "lt": return '<';
                case "gt": return '>';
                // A non-breaking space comes out as an ordinary space.
                case "nbsp": return ' ';
                case "quot": return '\"';
                case "apos": return '\'';
            }

            pos = oldPos;
            return '&';
        }

        public static string ToXMLSafeString(string source)
        {
            // When no escaping is needed, the same string instance is returned.
            if (!source.Contains('&') && !source.Contains('<'))
                return source;

            // The extra 50 characters are room for the longer "&amp;" and "&lt;" forms.
            StringBuilder builder = new StringBuilder(source.Length + 50);

            char curr;
            for (int i = 0; i < source.Length; i++)
            {
                curr = source[i];
                if (curr == '&')
                    builder.Append("&amp;");
                else if (curr == '<')
                    builder.Append("&lt;");
                else
                    builder.Append(curr);
            }

            return builder.ToString();
        }
    }
}
