using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using CoreLib.Io;
using System.Diagnostics;

namespace CoreLib.Graphics
{
    /// <summary>
    /// Represents a three-byte color value, with one byte per channel.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 3)]
    public struct RgbData : IColorData, IEquatable<RgbData>, IEquatable<ArgbData>, IEquatable<GrayscaleData>
    {
        /// <summary>
        /// This must match the StructLayout Size of 3 bytes.
        /// </summary>
        public const int DataSize = 3;
        public const PixelFormat PixelType = PixelFormat.Format24bppRgb;
        public const ColorType ColorFormat = ColorType.Rgb;

        /// <summary>
        /// Gets the color value of the red channel.
        /// </summary>
        [FieldOffset(2)]
        public byte R;

        /// <summary>
        /// Gets the color value of the green channel.
        /// </summary>
        [FieldOffset(1)]
        public byte G;

        /// <summary>
        /// Gets the color value of the blue channel.
        /// </summary>
        [FieldOffset(0)]
        public byte B;

        /// <summary>
        /// Represents red with a value of 255 and G/B values being zero.
        /// </summary>
        public readonly static RgbData Red = new RgbData(255, 0, 0);
        /// <summary>
        /// Represents blue with a value of 255 and R/G values being zero.
        /// </summary>
        public readonly static RgbData Blue = new RgbData(0, 0, 255);

        /// <summary>
        /// Creates an RGB color from one byte with on/off values.
        /// If the value is true, the color will be black. If false, white.
        /// </summary>
        /// <param name="isOn">The color's value.</param>
        [DebuggerHidden]
        public RgbData(bool isOn) : this(isOn ? (byte)0 : (byte)255) { }

        /// <summary>
        /// Creates an RGB color with each channel containing the given value.
        /// </summary>
        /// <param name="grayscaleValue">The color's value.</param>
        [DebuggerHidden]
        public RgbData(byte grayscaleValue) : this(grayscaleValue, grayscaleValue, grayscaleValue)
        {
        }

        /// <summary>
        /// Creates an RGB color from the given channel values.
        /// </summary>
        /// <param name="R">Red channel value.</param>
        /// <param name="G">Green channel value.</param>
        /// <param name="B">Blue channel value.</param>
        [DebuggerHidden]
        public RgbData(byte R, byte G, byte B)
        {
            // The offsets put B, G, R in memory at bytes 0, 1, 2, which is the byte order GDI+
            // uses for Format24bppRgb pixels.
            this.R = R;
            this.G = G;
            this.B = B;
        }

        /// <summary>
        /// Converts a <see cref="GrayscaleData"/> object into an <see cref="RgbData"/> object.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        [DebuggerHidden]
        public RgbData(GrayscaleData value) : this((byte)(255 - value.Strength))
        {
        }

        /// <summary>
        /// Converts an <see cref="RgbData"/> object into an <see cref="RgbData"/> object.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        [DebuggerHidden]
        public RgbData(RgbData value) : this(value.R, value.G, value.B)
        {

        }

        /// <summary>
        /// Converts this structure into an <see cref="ArgbData"/> structure. The resulting value will be fully opaque.
        /// </summary>
        /// <returns>An <see cref="ArgbData"/></returns>
        [DebuggerHidden]
        public ArgbData ToArgb()
        {
            // The alpha is always 255 (opaque).
            return new ArgbData(255, R, G, B);
        }

        /// <summary>
        /// Converts this structure into an <see cref="RgbData"/> structure.
        /// </summary>
        /// <returns>An <see cref="RgbData"/></returns>
        [DebuggerHidden]
        public RgbData ToRgb()
        {
            return new RgbData(R, G, B);
        }

        /// <summary>
        /// Converts this structure into an <see cref="GrayscaleData"/> structure.
        /// </summary>
        /// <returns>An <see cref="GrayscaleData"/></returns>
        [DebuggerHidden]
        public GrayscaleData ToGrayscale()
        {
            return new GrayscaleData(this);
        }

        /// <summary>
        /// Converts this structure into a <see cref="System.Drawing.Color"/> structure.
        /// </summary>
        /// <returns>A <see cref="System.Drawing.Color"/></returns>
        [DebuggerHidden]
        public Color ToColor()
        {
            // FromArgb with three arguments sets alpha to 255.
            return Color.FromArgb(R, G, B);
        }

        /// <summary>
        /// Converts a structure <see cref="System.Drawing.Color"/> into a <see cref="RgbData"/> structure.
        /// </summary>
        /// <param name="color">The color to convert</param>
        /// <returns>A <see cref="RgbData"/></returns>
        [DebuggerHidden]
        public static RgbData ToData(Color color)
        {
            return new RgbData(color.R, color.G, color.B);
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

        /// <summary>
        /// Bytes are read in blue, green, red order, matching the memory layout. For input 10, 20,
        /// 30 the result is R = 30, G = 20, B = 10.
        /// </summary>
        public static RgbData Read(IStreamReader stream)
        {
            byte blue = stream.ReadByte();
            byte green = stream.ReadByte();
            byte red = stream.ReadByte();
            return new RgbData(red, green, blue);
        }

        /// <summary>
        /// Returns whether the given <paramref name="obj"/> is an <see cref="RgbData"/> value,
        /// and its red, green, and blue values are equal to this one's.
        /// </summary>
        /// <param name="obj">The object to test.</param>
        /// <returns>True if the value is equal, else false.</returns>
        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            // Only a boxed RgbData can be equal here; a boxed ArgbData returns false even when
            // Equals(ArgbData) would be true.
            if (obj is RgbData)
            {
                return this == (RgbData)obj;
            }
            return false;
        }

        /// <summary>
        /// Gets a hashcode representing this instance.
        /// </summary>
        /// <returns>A hashcode which represents this object. Hashcodes equal for equal objects,
        /// and differ for unequal objects.</returns>
        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Packs R into bits 0–7, G into 8–15 and B into 16–23, so distinct colours never
            // collide. For (1, 2, 3): 1 | 512 | 196608 = 197121.
            return R | (G << 8) | (B << 16);
        }

        /// <summary>
        /// Tests whether two structures of this type are equal.
        /// </summary>
        /// <param name="first">The structure to test.</param>
        /// <param name="second">The structure to test it against.</param>
        /// <returns>True if the structures are equal, otherwise false.</returns>
        [DebuggerHidden]
        public static bool operator ==(RgbData first, RgbData second)
        {
            return first.R == second.R && first.G == second.G && first.B == second.B;
        }

        /// <summary>
        /// Tests whether two structures of this type are unequal.
        /// </summary>
        /// <param name="first">The structure to test.</param>
        /// <param name="second">The structure to test it against.</param>
        /// <returns>True if the structures are unequal, otherwise false.</returns>
        [DebuggerHidden]
        public static bool operator !=(RgbData first, RgbData second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Converts an <see cref="RgbData"/> object into a <see cref="System.Drawing.Color"/> object.
        /// </summary>
        /// <param name="toConvert">The object to convert.</param>
        [DebuggerHidden]
        public static implicit operator System.Drawing.Color(RgbData toConvert)
        {
            return Color.FromArgb(toConvert.R, toConvert.G, toConvert.B);
        }

        /// <summary>
        /// Converts a <see cref="System.Drawing.Color"/> object into an <see cref="RgbData"/> object.
        /// </summary>
        /// <param name="toConvert">The object to convert.</param>
        [DebuggerHidden]
        public static implicit operator RgbData(System.Drawing.Color toConvert)
        {
            // The alpha of the Color is discarded.
            return new RgbData(toConvert.R, toConvert.G, toConvert.B);
        }

        /// <summary>
        /// Converts an <see cref="ArgbData"/> object into an <see cref="RgbData"/> object.
        /// </summary>
        /// <param name="toConvert">The object to convert.</param>
        [DebuggerHidden]
        public static implicit operator RgbData(ArgbData toConvert)
        {
            return toConvert.ToRgb();
        }

        /// <summary>
        /// Converts an <see cref="RgbData"/> object into an <see cref="ArgbData"/> object.
        /// </summary>
        /// <param name="toConvert">The object to convert.</param>
        [DebuggerHidden]
        public static implicit operator ArgbData(RgbData toConvert)
        {
            return toConvert.ToArgb();
        }

        [DebuggerHidden]
        public bool Equals(RgbData other)
        {
            return this == other;
        }

        [DebuggerHidden]
        public bool Equals(ArgbData other)
        {
            // Equal only to a fully opaque ArgbData with the same channels.
            return this.R == other.R && this.G == other.G && this.B == other.B && other.A == 255;
        }

        [DebuggerHidden]
        public bool Equals(GrayscaleData other)
        {
            // Strength is inverted: 0 matches white (255, 255, 255), and Strength 55 matches (200,
            // 200, 200).
            var val = 255 - other.Strength;
            return this.R == val && this.G == val && this.B == val;
        }

        /// <summary>
        /// Returns a string that represents this RgbData instance.
        /// </summary>
        /// <returns>A string that represents this RgbData instance.</returns>
        public override string ToString()
        {
            // Uses the current culture for number formatting.
            return string.Format(CultureInfo.CurrentCulture, "R: {0} G: {1} B: {2}", this.R, this.G, this.B);
        }
    }
}
