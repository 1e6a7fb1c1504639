using System.Text;

namespace CoreLib
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// The character whose code is the byte's value.
        /// </summary>
        public static char ToChar(this byte value)
        {
            return (char)value;
        }

        /// <summary>
        /// The low byte of the character's code.
        /// </summary>
        public static byte ToByte(this char value)
        {
            return (byte)value;
        }

        public static void Clear(this StringBuilder builder)
        {
            builder.Length = 0;
        }
    }
}
