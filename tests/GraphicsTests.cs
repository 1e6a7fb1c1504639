/*
 * Builds small colours, images and regions in memory and asserts on how CoreLib converts, indexes
 * and stores them. Each test stands alone and shares no state with the others. The bitmap checks
 * read the GDI+ Bitmap behind an ImageData, so they test what ends up in pixel memory and not only
 * the indexer. The last test compares the marshalled sizes of two Win32 structures with their
 * native byte counts.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using CoreLib.Graphics;
using CoreLib.Interop.Win32;
using Xunit;
using Region = CoreLib.Graphics.Region;

namespace MapTools.Tests
{
	/// <summary>
	/// CoreLib's colours, image buffers, regions and native drawing structures.
	/// </summary>
	public class GraphicsTests
	{
		[Fact]
		public void GrayscaleConversionsKeepTheBrightness()
		{
			var white = new RgbData(255, 255, 255);
			var gray = new GrayscaleData(white);

			// Strength runs opposite to brightness, so white, the brightest value, has strength 0.
			Assert.Equal(0, gray.Strength);
			Assert.Equal(white, gray.ToRgb());
			Assert.Equal(Color.White.ToArgb(), gray.ToColor().ToArgb());
			Assert.Equal(255, new GrayscaleData(new ArgbData(255, 255, 255, 255)).ToArgb().R);
			// Equality works across pixel types, so a grayscale value equals the ARGB value of the
			// same colour.
			Assert.True(gray.Equals(new ArgbData(255, 255, 255, 255)));
			Assert.Equal(gray, GrayscaleData.ToData(Color.White));
		}

		[Fact]
		public void ViewShowsTheChosenRectangle()
		{
			var image = new ImageData<ArgbData>(8, 4);
			image[5, 2] = new ArgbData(255, 10, 20, 30);
			image[4, 3] = new ArgbData(255, 40, 50, 60);

			// The view starts at (4, 2) and is 2 by 2. Image (5, 2) appears at view (1, 0), since
			// 5 − 4 = 1 and 2 − 2 = 0, and image (4, 3) appears at view (0, 1).
			using (var view = image.GetView(4, 2, 2, 2))
			{
				Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), view.GetPixel(1, 0).ToArgb());
				Assert.Equal(Color.FromArgb(40, 50, 60).ToArgb(), view.GetPixel(0, 1).ToArgb());
			}
			image.Dispose();
		}

		[Fact]
		public void RowsOfNoMultipleOfFourBytesLoadWhole()
		{
			// A 3-pixel-wide image gives rows whose byte length is not a multiple of four, which
			// is where bitmap stride padding appears. For the 24-bit source below, a row is 3 × 3
			// = 9 bytes.
			var gray = new ImageData<GrayscaleData>(3, 2);
			// Strength 255 is drawn as black, and the unset pixel next to it, at strength 0, stays
			// white.
			gray[2, 1] = 255;
			var bitmap = (Bitmap)gray.InternalBitmap;

			Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(2, 1).ToArgb());
			Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(0, 1).ToArgb());
			using (var source = new Bitmap(3, 2, PixelFormat.Format24bppRgb))
			{
				source.SetPixel(1, 1, Color.FromArgb(1, 2, 3));
				Assert.Equal(new RgbData(1, 2, 3), ImageData<RgbData>.ToData(source)[1, 1]);
			}
			gray.Dispose();
		}

		[Fact]
		public void FillingPastTheEdgeIsRefused()
		{
			var image = new ImageData<GrayscaleData>(4, 4);

			// The refused fill must leave the buffer unchanged, and one untouched pixel is checked
			// after the throw.
			Assert.Throws<ArgumentOutOfRangeException>(() => image.FillRectangle(2, 0, 3, 1, 9));
			Assert.Equal(0, image[0, 1].Strength);
		}

		[Fact]
		public void RegionBoundsCoverEveryPoint()
		{
			var region = new Region();
			region.Add(5, 5);
			region.Add(10, 8);
			region.Add(2, 3);
			var empty = new Region();

			// Bounds is inclusive: Right and Bottom equal the largest x and y added (10 and 8),
			// not one past them.
			Assert.Equal(Rectangle.FromLTRB(2, 3, 10, 8), region.Bounds);
			Assert.Equal(region.Bounds, region.Clone().Bounds);
			// An empty region is not adjacent to any region.
			Assert.False(empty.IsAdjacentTo(region));
			region.Sort();
			Assert.Equal(Rectangle.FromLTRB(2, 3, 10, 8), region.Bounds);
		}

		[Fact]
		public void NativeStructuresHaveTheirNativeSizes()
		{
			// XFORM holds six 4-byte floats (24 bytes), and ABCFLOAT holds three (12 bytes).
			Assert.Equal(24, Marshal.SizeOf(typeof(XFORM)));
			Assert.Equal(12, Marshal.SizeOf(typeof(ABCFLOAT)));
		}
	}
}
