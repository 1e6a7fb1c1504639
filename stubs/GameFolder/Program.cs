// STAND-IN: the game's install folder is a host's data and is not part of this toolset.
// This program writes a small game folder in the formats that the readers in 003_MapUtility
// and 004_ObjectEditor define, so that every program can be started on it. It writes the
// maps with the toolset's own writer (Lightmap.Write, MapBlock.FinishedToRaw).
//
//   mono GameFolder.exe <game folder> [-offsets3] [-oldids] [-index2] [-three]
//
// It is run from the working folder of the programs: it writes settings.txt and objects.txt
// there, and the game folder (map/, db/, gfx/) under the given path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MapUtility;

namespace GameFolder
{
	public static class Program
	{
		public const int Width = 16, Height = 8, RegionBlocks = 4, Provinces = 8, MaxProvinceNumber = 10;

		public static void Main(string[] args)
		{
			var game = Path.GetFullPath(args[0]);
			bool three = args.Contains("-three");
			File.WriteAllLines("settings.txt", new[]
			{
				"GamePath=" + game,
				"Lightmap1Width=" + Width,
				"Lightmap1Height=" + Height,
				"NumLightmaps=" + (three ? 3 : 4),
				"LightmapOffsetWidth=" + (args.Contains("-offsets3") ? 3 : 4),
				"IdsAreNewWay=" + (args.Contains("-oldids") ? "false" : "true"),
				"IndexTblValueWidth=" + (args.Contains("-index2") ? 2 : 4),
				"MaxProvinceNumber=" + MaxProvinceNumber,
			});
			foreach (var dir in new[] { "map", "db", "gfx" })
				Directory.CreateDirectory(Path.Combine(game, dir));
			Global.RootPath = game + "/map";

			WriteAdjacentTable(game + "/map/adjacent.tbl");
			WriteColorscales(game + "/map/colorscales.csv");
			WriteTiles(game + "/map/tiles.bmp");
			WriteIndexTable(game + "/map/index.tbl");
			for (int n = 1; n <= (three ? 3 : 4); n++)
				WriteLightmap(game + "/map/lightmap" + n + ".tbl", n);
			WriteBoundBoxes(game + "/map/boundbox.tbl");
			WriteProvinces(game + "/db/province.csv");
			WriteObjects(game + "/gfx");
			Console.WriteLine("Wrote a game folder at " + game + " and settings.txt, objects.txt here.");
		}

		/// <summary>
		/// Provinces 1 to 8 are 4 by 4 block squares, four in a row, two rows.
		/// </summary>
		public static ushort ProvinceAt(int x, int y)
		{
			return (ushort)(1 + x / (RegionBlocks * 32) + 4 * (y / (RegionBlocks * 32)));
		}

		static IEnumerable<ushort> Neighbours(int id)
		{
			int column = (id - 1) % 4, row = (id - 1) / 4;
			if (column > 0) yield return (ushort)(id - 1);
			if (column < 3) yield return (ushort)(id + 1);
			if (row > 0) yield return (ushort)(id - 4);
			if (row < 1) yield return (ushort)(id + 4);
		}

		/// <summary>
		/// The last pixel column of a province borders the province to its right (type one), its
		/// last pixel row the province below (type zero).
		/// </summary>
		public static PixelOwnership OwnerAt(int x, int y)
		{
			var id = ProvinceAt(x, y);
			if (x % (RegionBlocks * 32) == RegionBlocks * 32 - 1 && x + 1 < Width * 32)
				return new PixelOwnership(id, true, ProvinceAt(x + 1, y));
			if (y % (RegionBlocks * 32) == RegionBlocks * 32 - 1 && y + 1 < Height * 32)
				return new PixelOwnership(id, false, ProvinceAt(x, y + 1));
			return new PixelOwnership(id);
		}

		/// <summary>
		/// The 6-bit shade: bands 8 pixels wide that step across the map.
		/// </summary>
		public static byte ShadeAt(int x, int y)
		{
			return (byte)((x / 8 + y / 8) % 64);
		}

		static void WriteLightmap(string path, int number)
		{
			int scale = 1 << (number - 1);
			var map = new Lightmap(Width / scale, Height / scale, path);
			for (int by = 0; by < map.Height; by++)
				for (int bx = 0; bx < map.Width; bx++)
				{
					var block = new MapBlock((ushort)bx, (ushort)by, map);
					var owners = new HashSet<PixelOwnership>();
					Fill(block, bx * 32, by * 32, scale, owners);
					block.SetProvinceIds(owners);
					block.FinishedToRaw();
					map[bx, by] = block;
				}
			File.Delete(path);
			map.Write();
		}

		/// <summary>
		/// A node stays whole when all its pixels share owner and shade, else it splits.
		/// </summary>
		static void Fill(Leaf leaf, int x, int y, int scale, HashSet<PixelOwnership> owners)
		{
			var owner = OwnerAt(x * scale, y * scale);
			var shade = ShadeAt(x, y);
			bool same = true;
			for (int i = 0; i < leaf.Shift && same; i++)
				for (int j = 0; j < leaf.Shift && same; j++)
					same = OwnerAt((x + i) * scale, (y + j) * scale) == owner && ShadeAt(x + i, y + j) == shade;
			if (same)
			{
				leaf.OwnerId = owner;
				leaf.GrayscaleColor = shade;
				owners.Add(owner);
				return;
			}
			int half = leaf.Shift / 2;
			for (int i = 0; i < 4; i++)
			{
				var child = new Leaf(leaf, i);
				leaf.AddChild(child);
				Fill(child, x + (i == 0 || i == 2 ? half : 0), y + (i == 0 || i == 1 ? half : 0), scale, owners);
			}
		}

		static void WriteAdjacentTable(string path)
		{
			using (var writer = new BinaryWriter(File.Create(path)))
			{
				int count = 0;
				writer.Write(0);
				for (int id = 0; id <= Provinces; id++)
				{
					count += id == 0 ? 0 : Neighbours(id).Count();
					writer.Write(count);
				}
				for (int id = 1; id <= Provinces; id++)
					foreach (var neighbour in Neighbours(id))
					{
						writer.Write((int)neighbour);
						writer.Write(new byte[8]);
					}
			}
		}

		static void WriteColorscales(string path)
		{
			var lines = new List<string> { "colour scales", "R;G;B;position" };
			for (int i = 0; i < 26; i++)
			{
				lines.Add("0;0;0;0");
				lines.Add(string.Format("{0};{1};{2};20", i * 9, 255 - i * 9, 128));
				lines.Add(string.Format("{0};{1};{2};40", 255 - i * 9, 128, i * 9));
				lines.Add("255;255;255;64");
				lines.Add("");
				lines.Add("");
			}
			File.WriteAllLines(path, lines);
		}

		/// <summary>
		/// An 8bpp indexed bitmap of four 32 by 32 cells; cell n is filled with palette index
		/// 10 * n inside a frame of index 0, which the map makes transparent.
		/// </summary>
		public static void WriteTiles(string path)
		{
			const int width = 128, height = 32;
			using (var writer = new BinaryWriter(File.Create(path)))
			{
				writer.Write((byte)'B'); writer.Write((byte)'M');
				writer.Write(14 + 40 + 1024 + width * height);
				writer.Write(0);
				writer.Write(14 + 40 + 1024);
				writer.Write(40); writer.Write(width); writer.Write(height);
				writer.Write((short)1); writer.Write((short)8);
				writer.Write(0); writer.Write(width * height); writer.Write(2835); writer.Write(2835);
				writer.Write(256); writer.Write(0);
				for (int i = 0; i < 256; i++)
				{
					var color = TileColor(i);
					writer.Write(color.B); writer.Write(color.G); writer.Write(color.R); writer.Write((byte)0);
				}
				for (int y = height - 1; y >= 0; y--)
					for (int x = 0; x < width; x++)
						writer.Write(TileIndex(x, y));
			}
		}

		public static byte TileIndex(int x, int y)
		{
			int cx = x % 32, cy = y % 32;
			return (byte)(cx < 4 || cy < 4 ? 0 : 10 * (x / 32));
		}

		public static System.Drawing.Color TileColor(int index)
		{
			return System.Drawing.Color.FromArgb(index, 255 - index, (index * 7) % 256);
		}

		/// <summary>
		/// Tile cell n of row 0 is put on block (n, n).
		/// </summary>
		public static int TileAt(int bx, int by)
		{
			return bx == by && bx >= 1 && bx <= 3 ? bx : 0;
		}

		static void WriteIndexTable(string path)
		{
			using (var writer = new BinaryWriter(File.Create(path)))
			{
				for (int x = 0; x < Width; x++)
					for (int y = 0; y < Height; y++)
					{
						if (Settings.IndexTblValuesAreFourBytes)
							writer.Write(TileAt(x, y));
						else
							writer.Write((ushort)TileAt(x, y));
					}
			}
		}

		static void WriteBoundBoxes(string path)
		{
			using (var writer = new BinaryWriter(File.Create(path)))
			{
				for (int id = 0; id < MaxProvinceNumber; id++)
				{
					int left = 0, top = 0, right = 0, bottom = 0;
					if (id >= 1 && id <= Provinces)
					{
						left = (id - 1) % 4 * RegionBlocks * 32;
						top = (id - 1) / 4 * RegionBlocks * 32;
						right = left + RegionBlocks * 32 - 1;
						bottom = top + RegionBlocks * 32 - 1;
					}
					writer.Write(left); writer.Write(top); writer.Write(right); writer.Write(bottom);
				}
			}
		}

		static void WriteProvinces(string path)
		{
			var lines = new List<string> { "id;name;castleX;castleY;castleIndex;portX;portY" };
			for (int id = 1; id <= Provinces; id++)
			{
				int x = (id - 1) % 4 * RegionBlocks * 32 + 64, y = (id - 1) / 4 * RegionBlocks * 32 + 64;
				lines.Add(string.Format("{0};Province {0};{1};{2};{3};{4};{5}", id, x, y, id % 2, x + 20, y + 30));
			}
			File.WriteAllLines(path, lines);
		}

		/// <summary>
		/// Two castle images in one sheet (magenta is transparent) and a port image, with the
		/// objects.txt that places them.
		/// </summary>
		static void WriteObjects(string gfx)
		{
			using (var sheet = new System.Drawing.Bitmap(32, 16))
			{
				for (int x = 0; x < 32; x++)
					for (int y = 0; y < 16; y++)
						sheet.SetPixel(x, y, x % 16 < 4 ? System.Drawing.Color.Magenta : x < 16 ? System.Drawing.Color.Gray : System.Drawing.Color.DarkRed);
				sheet.Save(gfx + "/castle.png", System.Drawing.Imaging.ImageFormat.Png);
			}
			using (var port = new System.Drawing.Bitmap(12, 8))
			{
				for (int x = 0; x < 12; x++)
					for (int y = 0; y < 8; y++)
						port.SetPixel(x, y, y < 2 ? System.Drawing.Color.Magenta : System.Drawing.Color.Navy);
				port.Save(gfx + "/port.png", System.Drawing.Imaging.ImageFormat.Png);
			}
			File.WriteAllText("objects.txt", @"# Objects that the editor places; columns are those of db/province.csv.
ProvinceNameColumn = 1
/* The colour made transparent in every image. */
@ DEFINE MAGENTA R = 255 G = 0 B = 255 @
object = {
	name = castle
	xColumn = 2
	yColumn = 3
	IndexColumn = 4
	image = {
		path = ""gfx/castle.png""
		bounds = { x = 0 y = 0 width = 16 height = 16 }
		transparency = { color = { $MAGENTA } }
	}
	image = {
		path = ""gfx/castle.png""
		bounds = { x = 16 y = 0 width = 16 height = 16 }
		transparency = { color = { $MAGENTA } }
	}
}
object = {
	name = port
	xColumn = 5
	yColumn = 6
	ViewAllAtOnce = yes
	image = {
		path = ""gfx/port.png""
		transparency = { color = { $MAGENTA } }
	}
}
", Encoding.ASCII);
		}
	}
}
