/*
 * Packs eight booleans into one byte, read and set through an indexer by bit number, and gives the
 * raw byte back through an explicit cast.
 */
using System.Runtime.InteropServices;

namespace CoreLib
{
    /// <summary>
    /// Eight boolean flags packed into one byte; bit 0 is the lowest.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    public struct ByteFlag
    {
        private byte data;

        public ByteFlag(byte data)
        {
            this.data = data;
        }

        public bool this[int bit]
        {
            get { return (data & (1 << bit)) != 0; }
            // Setting bit 3 of 0 gives 8, and clearing it from 9 gives 1; each write changes only
            // that one bit.
            set
            {
                if (value)
                    data = (byte)(data | (1 << bit));
                else
                    data = (byte)(data & ~(1 << bit));
            }
        }

        public static explicit operator byte(ByteFlag value)
        {
            return value.data;
        }
    }
}
