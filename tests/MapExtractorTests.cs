/*
 * Runs GameFolder.exe to create a game folder, optionally in a map variant, and then runs
 * MapExtractor.exe with a command line as a user would. Each test checks the files under "exported
 * maps", or the console output. Most tests get their own folder from NewGame. The missing-lightmap
 * test uses an empty folder, so the extractor finds no map files. PNG colours are compared with
 * the province colours that IdToColor gives.
 */
using System.Drawing;
using System.IO;
using MapUtility;
using Xunit;

namespace MapTools.Tests
{
	/// <summary>
	/// Runs MapExtractor.exe as a user does, in a folder whose settings.txt the stand-in wrote.
	/// </summary>
	[Collection("Game folder")]
	public class MapExtractorTests
	{
		/// <summary>
		/// The variant arguments follow "game". With none, the argument is "game " with a trailing
		/// space.
		/// </summary>
		private static string NewGame(params string[] variant)
		{
			var folder = GameFolderFixture.NewFolder();
			GameFolderFixture.Run(folder, "GameFolder.exe", "game " + string.Join(" ", variant));
			return folder;
		}

		/// <summary>
		/// Only red, green and blue are compared, so alpha differences are ignored. The bitmap is
		/// disposed so the file is not left locked.
		/// </summary>
		private static void AssertProvinceColor(string image, int x, int y, int province)
		{
			using (var bitmap = new Bitmap(image))
			{
				var expected = new IdToColor(true)[province];
				var actual = bitmap.GetPixel(x, y);
				Assert.Equal(new[] { expected.R, expected.G, expected.B }, new[] { actual.R, actual.G, actual.B });
			}
		}

		[Fact]
		public void SpecificExtractWritesEachImageWithTheProvinceColors()
		{
			var folder = NewGame();
			// The names show images at x and y of 0 and 4, four in all. Only map_0_0 gets a tiles
			// image. An explicit extract writes no images.txt.
			GameFolderFixture.Run(folder, "MapExtractor.exe", "-extract(0,0,4,4,2,2)");
			var maps = Path.Combine(folder, "exported maps");

			foreach (var name in new[] { "map_0_0", "map_4_0", "map_0_4", "map_4_4" })
			{
				Assert.True(File.Exists(Path.Combine(maps, name + ".colorscales.png")), name);
				Assert.True(File.Exists(Path.Combine(maps, name + ".borders.png")), name);
			}
			AssertProvinceColor(Path.Combine(maps, "map_0_0.ProvID.png"), 10, 10, 1);
			AssertProvinceColor(Path.Combine(maps, "map_4_0.ProvID.png"), 10, 10, 2);
			AssertProvinceColor(Path.Combine(maps, "map_4_4.ProvID.png"), 60, 60, 6);
			Assert.True(File.Exists(Path.Combine(maps, "map_0_0.tiles.png")));
			Assert.False(File.Exists(Path.Combine(maps, "map_4_4.tiles.png")));
			Assert.False(File.Exists(Path.Combine(folder, "exported maps", "images.txt")));
		}

		/// <summary>
		/// An empty command line and a bare -extract must both run the default extract.
		/// </summary>
		[Theory]
		[InlineData("")]
		[InlineData("-extract")]
		public void DefaultExtractListsAndWritesTheSmallestLightmapGrid(string argument)
		{
			var folder = NewGame();
			GameFolderFixture.Run(folder, "MapExtractor.exe", argument);
			var maps = Path.Combine(folder, "exported maps");

			// Four lightmaps: 8 x 8 images of lightmap4's 2 x 1 blocks.
			Assert.Equal(64, File.ReadAllLines(Path.Combine(maps, "images.txt")).Length);
			AssertProvinceColor(Path.Combine(maps, "map_14_5.ProvID.png"), 5, 5, 8);
		}

		[Fact]
		public void HelpPrintsTheCommandsAndExtractsNothing()
		{
			var folder = NewGame();
			var output = GameFolderFixture.Run(folder, "MapExtractor.exe", "-Help");

			Assert.Contains("COMMAND-LINE ARGUMENTS", output);
			// The help text reports the block grid of the folder's lightmap1 without extracting
			// anything.
			Assert.Contains("There are 16x8 blocks in lightmap1.", output);
			Assert.False(Directory.Exists(Path.Combine(folder, "exported maps")));
		}

		[Fact]
		public void MissingLightmapStopsWithAMessageAndWritesDefaultSettings()
		{
			// No GameFolder.exe run, so the folder has no lightmap. The extractor still writes a
			// default settings.txt before stopping.
			var folder = GameFolderFixture.NewFolder();
			var output = GameFolderFixture.Run(folder, "MapExtractor.exe", "-extract");

			Assert.Contains("Lightmap1.tbl was not found", output);
			Assert.False(Directory.Exists(Path.Combine(folder, "exported maps")));
			var settings = File.ReadAllText(Path.Combine(folder, "settings.txt"));
			Assert.Contains("IdsAreNewWay=true", settings);
			Assert.Contains("IndexTblValueWidth=4", settings);
			Assert.Contains("Lightmap1Width=936", settings);
		}

		[Theory]
		[InlineData("-offsets3")]
		[InlineData("-oldids")]
		[InlineData("-index2")]
		[InlineData("-three")]
		public void MapVariantsDecodeToTheSameProvinces(string variant)
		{
			// Each variant stores the same map differently. The same pixels must still decode to
			// provinces 1 and 2 and to tile 20's colour.
			var folder = NewGame(variant);
			GameFolderFixture.Run(folder, "MapExtractor.exe", "-extract(0,0,4,4,2,1)");
			var maps = Path.Combine(folder, "exported maps");

			AssertProvinceColor(Path.Combine(maps, "map_0_0.ProvID.png"), 10, 10, 1);
			AssertProvinceColor(Path.Combine(maps, "map_4_0.ProvID.png"), 100, 100, 2);
			using (var tiles = new Bitmap(Path.Combine(maps, "map_0_0.tiles.png")))
				Assert.Equal(GameFolder.Program.TileColor(20).ToArgb(), tiles.GetPixel(64 + 10, 64 + 10).ToArgb());
		}
	}
}
