/*
 * Draws lightmap1 from the shared game folder into in-memory bitmaps through Graphics, as the
 * viewer's paint handler would, and samples pixels. Lightmap.Scales is static, so the scale one
 * test sets stays in effect for later tests in the process. The tile test calls LoadTileData
 * before drawing tiles. The last test reads the palette that a grayscale ImageData gives its
 * bitmap.
 */
using System.Drawing;
using CoreLib.Graphics;
using MapUtility;
using Xunit;

namespace MapTools.Tests
{
	/// <summary>
	/// What the MapViewer's paint handler draws into the canvas's Graphics.
	/// </summary>
	[Collection("Game folder")]
	public class MapViewerTests
	{
		private readonly GameFolderFixture game;

		public MapViewerTests(GameFolderFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void DrawPaintsEachProvinceInItsIdColor()
		{
			var map = new Lightmap(LightmapOption.LightMap1, game.MapFolder);
			using (var bitmap = new Bitmap(256, 160))
			using (var g = Graphics.FromImage(bitmap))
			{
				// The 256 by 160 target is sampled at three points expected inside provinces 1, 2
				// and 6.
				map.Draw(g, new Rectangle(0, 0, 256, 160), Lightmap.ColorByProvinceId);

				Assert.Equal(Global.IdToColor[1].ToColor().ToArgb(), bitmap.GetPixel(10, 10).ToArgb());
				Assert.Equal(Global.IdToColor[2].ToColor().ToArgb(), bitmap.GetPixel(200, 10).ToArgb());
				Assert.Equal(Global.IdToColor[6].ToColor().ToArgb(), bitmap.GetPixel(200, 150).ToArgb());
			}
		}

		[Fact]
		public void GrayscaleLayerShadesWithTheChosenScale()
		{
			var map = new Lightmap(LightmapOption.LightMap1, game.MapFolder);
			var scale = Lightmap.Colorscales.Green;
			// This static setting is not reset when the test ends.
			Lightmap.Scales = scale;
			using (var bitmap = new Bitmap(64, 64))
			using (var g = Graphics.FromImage(bitmap))
			{
				map.DrawTrueColoredGrayscaleLayer(g, new Rectangle(0, 0, 64, 64));

				// The top left pixel of each 8 by 8 band is its own shade; the rest blend to the next.
				Assert.Equal(scale[2].ToColor().ToArgb(), bitmap.GetPixel(8, 8).ToArgb());
				// One band to the right of (8, 8) is the next shade index.
				Assert.Equal(scale[3].ToColor().ToArgb(), bitmap.GetPixel(16, 8).ToArgb());
				// Ensures the two checks above could not pass with one shared colour.
				Assert.NotEqual(scale[2], scale[3]);
			}
		}

		[Fact]
		public void TilesOverlayDrawsTheCellThatIndexTblPutsOnABlock()
		{
			var map = new Lightmap(LightmapOption.LightMap1, game.MapFolder);
			map.LoadTileData();
			using (var bitmap = new Bitmap(128, 128))
			using (var g = Graphics.FromImage(bitmap))
			{
				// A black background makes a block without a tile read as black.
				g.Clear(Color.Black);
				map.DrawTilesImage(g, new Rectangle(0, 0, 128, 128));

				// Each sampled point lies 10 or 20 pixels into a 32-pixel cell, so the sample
				// falls inside the tile rather than on its edge.
				Assert.Equal(GameFolder.Program.TileColor(10).ToArgb(), bitmap.GetPixel(32 + 10, 32 + 10).ToArgb());
				Assert.Equal(GameFolder.Program.TileColor(30).ToArgb(), bitmap.GetPixel(96 + 20, 96 + 20).ToArgb());
				// Block (0, 0) has no tile.
				Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(10, 10).ToArgb());
			}
		}

		[Fact]
		public void GrayscaleBitmapPaletteRunsFromWhiteToBlack()
		{
			var image = new ImageData<GrayscaleData>(32, 32);
			var palette = ((Bitmap)image.InternalBitmap).Palette;

			// Palette entry 0 is white and entry 255 is black, which matches strength counting up
			// from white.
			Assert.Equal(Color.FromArgb(255, 255, 255, 255).ToArgb(), palette.Entries[0].ToArgb());
			Assert.Equal(Color.FromArgb(255, 0, 0, 0).ToArgb(), palette.Entries[255].ToArgb());
			image.Dispose();
		}
	}
}
