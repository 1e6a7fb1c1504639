/*
 * Wraps one grey byte at offset 0 with a size of one byte, matching an 8-bit indexed pixel, and
 * converts it to and from RgbData, ArgbData and Color. Incoming colours are reduced with the
 * weights 0.3, 0.59 and 0.11 and then inverted. Outgoing conversions all pass through RgbData.
 * Equality, hashing and the implicit int and byte conversions use Strength alone, and Read and
 * Write each move exactly one byte.
 */
using CoreLib.Io;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace CoreLib.Graphics
{
    [StructLayout(LayoutKind.Explicit, Size = DataSize)]
    public struct GrayscaleData : IColorData, IEquatable<RgbData>, IEquatable<ArgbData>, IEquatable<GrayscaleData>
    {
        #region Data
        public const int DataSize = 1;
        /// <summary>
        /// In the 8bpp indexed format the byte is a palette index rather than a colour in itself.
        /// </summary>
        public const PixelFormat PixelType = PixelFormat.Format8bppIndexed;
        public const ColorType ColorFormat = ColorType.Grayscale;
        [FieldOffset(0)]
        public byte Strength;

        [DebuggerHidden]
        public GrayscaleData(byte data)
        {
            Strength = data;
        }

        /// <summary>
        /// Example: (100, 150, 200) weighs to 30 + 88.5 + 22 = 140.5, and 255 - 140.5 = 114.5 is
        /// truncated by the cast to 114.
        /// </summary>
        [DebuggerHidden]
        public GrayscaleData(RgbData data)
        {
            // Strength counts darkness, as the grey palette and RgbData read it: white RGB
            // (255,255,255) gives 0 and black gives 255.
            Strength = (byte)(255 - (data.R * .3 + data.G * .59 + data.B * .11));
        }

        [DebuggerHidden]
        public GrayscaleData(ArgbData data)
        {
            // Alpha is not read, so a transparent colour converts like the same opaque one.
            Strength = (byte)(255 - (data.R * .3 + data.G * .59 + data.B * .11));
        }

        /// <summary>
        /// These undo the inversion applied by the RGB and ARGB constructors, so 0 gives white;
        /// RgbData(GrayscaleData) holds that inversion.
        /// </summary>
        [DebuggerHidden]
        public ArgbData ToArgb() { return ToRgb().ToArgb(); }
        [DebuggerHidden]
        public RgbData ToRgb() { return new RgbData(this); }
        [DebuggerHidden]
        public GrayscaleData ToGrayscale() { return new GrayscaleData(Strength); }
        [DebuggerHidden]
        public Color ToColor() { return ToRgb().ToColor(); }
        /// <summary>
        /// Like the constructors, this inverts, so white gives 0.
        /// </summary>
        [DebuggerHidden]
        public static GrayscaleData ToData(Color color) { return new GrayscaleData((byte)(255 - (color.R * .3 + color.G * .59 + color.B * .11))); }

        /// <summary>
        /// Reads exactly one byte, the counterpart of Write.
        /// </summary>
        public static GrayscaleData Read(IStreamReader stream)
        {
            return new GrayscaleData(stream.ReadByte());
        }
        
        public void Write(IStreamWriter stream)
        {
            stream.WriteByte(Strength);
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
            get { return ColorType.Grayscale; }
        }
        #endregion

        #region Overrides and Operators
        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            // Only a boxed GrayscaleData can compare equal here; a boxed RgbData or ArgbData
            // holding the same grey gives false, unlike the typed Equals overloads.
            if (obj is GrayscaleData) return Strength == ((GrayscaleData)obj).Strength;
            return false;
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            return Strength.GetHashCode();
        }

        [DebuggerHidden]
        public static bool operator ==(GrayscaleData first, GrayscaleData second)
        {
            return first.Strength == second.Strength;
        }

        [DebuggerHidden]
        public static bool operator !=(GrayscaleData first, GrayscaleData second)
        {
            return first.Strength != second.Strength;
        }

        [DebuggerHidden]
        public static implicit operator GrayscaleData(int value)
        {
            // The cast keeps only the low eight bits, so in an unchecked context 300 becomes 44
            // and -1 becomes 255.
            return new GrayscaleData((byte)value);
        }

        [DebuggerHidden]
        public static implicit operator GrayscaleData(byte value)
        {
            return new GrayscaleData(value);
        }

        [DebuggerHidden]
        public static implicit operator int(GrayscaleData value)
        {
            return value.Strength;
        }

        [DebuggerHidden]
        public static implicit operator byte(GrayscaleData value)
        {
            return value.Strength;
        }

        [DebuggerHidden]
        public bool Equals(RgbData other)
        {
            // Defers to RgbData's own comparison with a grayscale value.
            return other.Equals(this);
        }

        [DebuggerHidden]
        public bool Equals(ArgbData other)
        {
            // It matches only the opaque grey that ToArgb gives.
            return ToArgb() == other;
        }

        [DebuggerHidden]
        public bool Equals(GrayscaleData other)
        {
            return other == this;
        }

        public override string ToString()
        {
            return "Strength: " + Strength;
        }
        #endregion
    }
}
