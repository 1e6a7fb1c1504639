using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace CoreLib.Compiliation
{
    public static class EscapedCharacters
    {
        public static char ReadEscapeSequence(string source, ref int nextPos)
        {
            switch (source[nextPos++])
            {
                case 'r':
                    return '\r';
                case 'n':
                    return '\n';
                case 't':
                    return '\t';
                case '\'':
                    return '\'';
                case '"':
                    return '"';
                case '\\':
                    return '\\';
                case 'x':
                    // If fewer than two characters remain, Substring throws
                    // ArgumentOutOfRangeException. Non-hex digits make Int32.Parse throw
                    // FormatException.
                    string hexString = source.Substring(nextPos, 2);
                    nextPos += 2;
                    int hexValue = Int32.Parse(hexString, NumberStyles.HexNumber);
                    return (char)hexValue;
                case 'u':
                    // Exactly four hex digits are read, which covers any UTF-16 code unit.
                    string unicodeString = source.Substring(nextPos, 4);
                    nextPos += 4;
                    int unicodeValue = Int32.Parse(unicodeString, NumberStyles.HexNumber);
                    return (char)unicodeValue;
                default:
                    // Since nextPos was already incremented by the switch, nextPos - 1 is the
                    // index of the bad letter.
                    throw new InvalidEscapedCharacterException(source[nextPos - 1], nextPos - 1);
            }
        }

        public static string ConvertToEscapedString(string source)
        {
            // The capacity is only a starting size, because each escaped character doubles in
            // length.
            StringBuilder builder = new StringBuilder(source.Length);
            char currChar;

            for (int i = 0; i < source.Length; i++)
            {
                currChar = source[i];
                switch (currChar)
                {
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    case '\'':
                        builder.Append("\\\'");
                        break;
                    case '\"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    default:
                        builder.Append(currChar);
                        break;
                }
            }

            return builder.ToString();
        }
    }

    public class ParserException : Exception
    {
        public ParserException(string message) : base(message)
        {
        }
    }

    public class InvalidEscapedCharacterException : ParserException
    {
        public char InvalidChar { get; private set;}
        public int Position { get; private set; }
        public InvalidEscapedCharacterException(char invalidChar, int position) : base ("An invalid escape sequence was found.")
        {
            this.InvalidChar = invalidChar;
            this.Position = position;
            // These values are copied into Data as well, so handlers that only see a plain
            // Exception can still read them.
            this.Data["Invalid character"] = invalidChar;
            this.Data["Position"] = position;
        }
    }
}
