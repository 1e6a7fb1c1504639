/*
 * Compression formats for DDS images: None, or DXT1 through DXT5.
 */
using System.Drawing;

namespace CoreLib.Graphics.DDS
{
	public enum DDSCompressionFormat
	{
		None,
		DXT1,
		DXT2,
		DXT3,
		DXT4,
		DXT5
	}
}
