using System.Drawing;
using System.Drawing.Imaging;
using Graphics = System.Drawing.Graphics;
using System;

namespace CoreLib.Graphics
{
	/// <summary>
	/// Defines common variables for a color.
	/// </summary>
	public interface IColorData : IEquatable<RgbData>, IEquatable<ArgbData>, IEquatable<GrayscaleData>
	{
		/// <summary>
		/// Gets the length of the unerlying data.
		/// </summary>
		/// <value>The data length.</value>
		int DataLength { get; }

		/// <summary>
		/// Gets the type of the color.
		/// </summary>
		ColorType ColorType { get; }

		/// <summary>
		/// Uses the System.Drawing pixel format to describe the underlying data.
		/// </summary>
		PixelFormat Format { get; }

		/// <summary>
		/// Converts the color to argb format.
		/// </summary>
		/// <returns>An instance of an ARGB structure.</returns>
		ArgbData ToArgb();

		/// <summary>
		/// Converts the color to rgb format.
		/// </summary>
		/// <returns>An instance of an RGB structure.</returns>
		RgbData ToRgb();

		/// <summary>
		/// Converts the color to grayscale format.
		/// </summary>
		/// <returns>An instance of a GRAYSCALE structure.</returns>
		GrayscaleData ToGrayscale();

		/// <summary>
		/// Converts the color to a standard.NET Framework color.
		/// </summary>
		/// <returns>An instance of a standard .NET Framework Color.</returns>
		Color ToColor();
	}
}
