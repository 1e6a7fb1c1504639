/*
 * Experimental color data exposing one of three pixel types.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace CoreLib.Graphics.Experimental
{
	public interface IColorData
	{
		PixelType Format { get; }
	}

	public enum PixelType
	{
		Grayscale8bbp,
		Rgb24bpp,
		Argb32bbp,
	}
}
