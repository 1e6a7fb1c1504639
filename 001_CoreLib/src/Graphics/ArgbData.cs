/*
 * Stores an ARGB pixel as four bytes at explicit offsets, so the struct has the in-memory layout
 * of a Format32bppArgb pixel, with B at the lowest address. It converts to RgbData, GrayscaleData
 * and System.Drawing.Color, and from Color. Equality with the other color structs is left to their
 * own Equals. Equality and hashing between two ArgbData values use all four channels.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;

namespace CoreLib.Graphics
{
    /// <summary>
    /// Represents a four-byte color value, laid out B, G, R, A as GDI+ stores Format32bppArgb pixels.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    public struct ArgbData : IColorData, IEquatable<RgbData>, IEquatable<ArgbData>, IEquatable<GrayscaleData>
    {
        public const int DataSize = 4;
        public const PixelFormat PixelType = PixelFormat.Format32bppArgb;
        public const ColorType ColorFormat = ColorType.Argb;

        [FieldOffset(3)]
        public byte A;
        [FieldOffset(2)]
        public byte R;
        [FieldOffset(1)]
        public byte G;
        [FieldOffset(0)]
        public byte B;

        /// <summary>
        /// Fully transparent white.
        /// </summary>
        public readonly static ArgbData Transparent = new ArgbData(0, 255, 255, 255);

        /// <summary>
        /// The parameters come in A, R, G, B order, which is the reverse of the field order in
        /// memory.
        /// </summary>
        [DebuggerHidden]
        public ArgbData(byte A, byte R, byte G, byte B)
        {
            this.A = A;
            this.R = R;
            this.G = G;
            this.B = B;
        }

        [DebuggerHidden]
        public ArgbData ToArgb() { return this; }
        /// <summary>
        /// Alpha is dropped, so two colors that differ only in A give equal RgbData.
        /// </summary>
        [DebuggerHidden]
        public RgbData ToRgb() { return new RgbData(R, G, B); }
        [DebuggerHidden]
        public GrayscaleData ToGrayscale() { return new GrayscaleData(this); }
        [DebuggerHidden]
        public Color ToColor() { return Color.FromArgb(A, R, G, B); }

        [DebuggerHidden]
        public static ArgbData ToData(Color color)
        {
            return new ArgbData(color.A, color.R, color.G, color.B);
        }

        public int DataLength
        {
            [DebuggerHidden]
            get { return DataSize; }
        }

        public PixelFormat Format
        {
            [DebuggerHidden]
            get { return PixelType; }
        }

        public ColorType ColorType
        {
            get { return ColorFormat; }
        }

        [DebuggerHidden]
        public bool Equals(RgbData other)
        {
            // Uses RgbData's Equals, so that type's rule for comparing against an ArgbData decides
            // the result.
            return other.Equals(this);
        }

        [DebuggerHidden]
        public bool Equals(ArgbData other)
        {
            return this == other;
        }

        [DebuggerHidden]
        public bool Equals(GrayscaleData other)
        {
            return other.Equals(this);
        }

        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            // Only a boxed ArgbData can match here. A boxed RgbData or GrayscaleData returns
            // false, even where the typed overloads would return true.
            return obj is ArgbData && this == (ArgbData)obj;
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Packs the channels as a little-endian read of the four bytes gives them, so A=255,
            // R=1, G=2, B=3 yields 0xFF010203, and distinct colors never share a hash.
            return B | (G << 8) | (R << 16) | (A << 24);
        }

        [DebuggerHidden]
        public static bool operator ==(ArgbData first, ArgbData second)
        {
            return first.A == second.A && first.R == second.R && first.G == second.G && first.B == second.B;
        }

        [DebuggerHidden]
        public static bool operator !=(ArgbData first, ArgbData second)
        {
            return !(first == second);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "A: {0} R: {1} G: {2} B: {3}", this.A, this.R, this.G, this.B);
        }
    }
}
