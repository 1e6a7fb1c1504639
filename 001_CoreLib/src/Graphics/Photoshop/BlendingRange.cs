/*
 * Holds the four bytes of a Photoshop blending range, two black values then two white values, at
 * fixed one-byte offsets so the struct is exactly four bytes.
 */
using CoreLib.Io;
using System.Runtime.InteropServices;

namespace CoreLib.Graphics.Photoshop
{
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    public struct BlendingRange
    {
        [FieldOffset(0)]
        public byte BlackOne;
        [FieldOffset(1)]
        public byte BlackTwo;
        [FieldOffset(2)]
        public byte WhiteOne;
        [FieldOffset(3)]
        public byte WhiteTwo;

        /// <summary>
        /// Reads the bytes in field order, and ToString prints them in that same order.
        /// </summary>
        public BlendingRange(ByteReader stream)
        {
            BlackOne = stream.ReadByte();
            BlackTwo = stream.ReadByte();
            WhiteOne = stream.ReadByte();
            WhiteTwo = stream.ReadByte();
        }

        public override string ToString()
        {
            return BlackOne + " " + BlackTwo + " " + WhiteOne + " " + WhiteTwo;
        }
    }
}
