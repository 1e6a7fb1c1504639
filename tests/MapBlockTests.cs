/*
 * Loads lightmap1 from the shared game folder and checks each decoded pixel against
 * GameFolder.Program's OwnerAt and ShadeAt. Blocks are 32 by 32 pixels. Each block is decompressed
 * before lookups and its data discarded afterwards. Loading also fills the static
 * Global.AdjacentTable of neighbouring owners. The last test builds a block tree by hand, encodes
 * it, decodes the bytes and compares the two blocks.
 */
using System.IO;
using System.Linq;
using CoreLib.Io;
using MapUtility;
using Xunit;
using Leaf = MapUtility.Leaf;

namespace MapTools.Tests
{
	/// <summary>
	/// The block decoding that every program rests on, on the stand-in's lightmap1.
	/// </summary>
	[Collection("Game folder")]
	public class MapBlockTests
	{
		/// <summary>
		/// xUnit injects one fixture instance for the whole "Game folder" collection, and classes
		/// in that collection do not run in parallel.
		/// </summary>
		private readonly GameFolderFixture game;

		public MapBlockTests(GameFolderFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void EveryPixelDecodesToItsOwnerBorderAndShade()
		{
			var map = new Lightmap(LightmapOption.LightMap1, game.MapFolder);

			for (int bx = 0; bx < map.Width; bx++)
				for (int by = 0; by < map.Height; by++)
				{
					var block = map[bx, by];
					block.EnsureDecompressed();
					// Block (bx, by) covers pixels bx·32 to bx·32 + 31, so block (3, 3) spans 96
					// to 127 in both directions.
					for (int x = bx * 32; x < bx * 32 + 32; x++)
						for (int y = by * 32; y < by * 32 + 32; y++)
						{
							var leaf = block.FindCoordinates(x, y);
							Assert.Equal(GameFolder.Program.OwnerAt(x, y), leaf.OwnerId);
							Assert.Equal(GameFolder.Program.ShadeAt(x, y), leaf.GrayscaleColor);
						}
					// Dropping each block's decoded data keeps memory bounded while the loop walks
					// the whole map.
					block.DiscardData();
				}
		}

		[Fact]
		public void BorderIdsNameTheNeighbourThroughTheAdjacentTable()
		{
			var map = new Lightmap(LightmapOption.LightMap1, game.MapFolder);
			var block = map[3, 3];
			block.EnsureDecompressed();

			// Pixel 127 is the last column, or last row, of block (3, 3). That edge is where its
			// border pixels are expected.
			var right = block.FindCoordinates(127, 100).OwnerId;
			var below = block.FindCoordinates(100, 127).OwnerId;

			Assert.True(right.IsBorder && right.IsTypeOne);
			Assert.Equal(1, right.OwnerId);
			Assert.Equal(2, right.OtherOwner);
			Assert.True(below.IsBorder && !below.IsTypeOne);
			Assert.Equal(5, below.OtherOwner);
			Assert.False(block.FindCoordinates(100, 100).OwnerId.IsBorder);
			// Province 1's neighbours, 2 and 5, come from the static table that loading the map
			// fills.
			Assert.Equal(new ushort[] { 2, 5 }, Global.AdjacentTable[1].ToArray());
		}

		[Fact]
		public void LightmapsAndOwnershipsCompareByContent()
		{
			var map = new Lightmap(LightmapOption.LightMap1, game.MapFolder);
			var same = new Lightmap(LightmapOption.LightMap1, game.MapFolder);

			Assert.True(map.Equals(same));
			// Replacing block (0, 0) with block (1, 0) changes the content, so equality must fail
			// even though both maps came from the same files.
			same[0, 0] = same[1, 0];
			Assert.False(map.Equals(same));
			Assert.False(new PixelOwnership(1).Equals(null));
		}

		/// <summary>
		/// 2, 3, 5 and 17 owners take 1, 2, 4 and 8 bits of ownership per leaf.
		/// </summary>
		[Theory]
		[InlineData(2)]
		[InlineData(3)]
		[InlineData(5)]
		[InlineData(17)]
		public void OwnershipOfEveryWidthReadsBackAsWritten(int owners)
		{
			// A 1 by 1 map whose folder argument is never read. It only gives the block a parent.
			var map = new Lightmap(1, 1, "unused");
			var block = new MapBlock(0, 0, map);
			int next = 0;
			// Builds 4 quarters of 4 leaves each, 16 leaves in all. Owners cycle from 1 to owners,
			// so for owners = 3 they are 1, 2, 3, 1, …. Shades run 0, 3, 6, … up to 45 for the
			// sixteenth leaf.
			for (int i = 0; i < 4; i++)
			{
				var quarter = new Leaf(block, i);
				block.AddChild(quarter);
				for (int j = 0; j < 4; j++)
				{
					var leaf = new Leaf(quarter, j);
					quarter.AddChild(leaf);
					leaf.OwnerId = new PixelOwnership((ushort)(next % owners + 1));
					leaf.GrayscaleColor = (byte)(next * 3 % 64);
					next++;
				}
			}
			// Registers ids 1 to owners, so each leaf's owner can be encoded within the block's id
			// list.
			block.SetProvinceIds(Enumerable.Range(1, owners).Select(id => new PixelOwnership((ushort)id)));
			// The block is put into raw form before the stream writes it.
			block.FinishedToRaw();
			var raw = new MemoryStream();
			using (var stream = new BinaryStream(raw))
				stream.Write(block);

			// MemoryStream.ToArray still works after the stream is disposed, so the written bytes
			// can be decoded here.
			var decoded = new MapBlock(0, 0, map, raw.ToArray());
			decoded.EnsureDecompressed();

			Assert.True(decoded.Equals(block));
		}
	}
}
