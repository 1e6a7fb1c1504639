/*
 * Holds process-wide constants and shared lookup tables. AdjacentTable is loaded from RootPath on
 * first access and then cached. IdToColor maps province ids to RGB colors, taken either from
 * ids.csv or from a bit-shuffled pattern of the id.
 */
using System;
using System.Collections.Generic;
using CoreLib.Io;
using CoreLib.Graphics;

namespace MapUtility
{
	public static class Global
	{
		public const int BlockWidth = 32, BlockHeight = 32;
		public const int TilesBlocksPerRow = 256;
		public const string ImageListingPath = "images.txt";

		public static AdjacentTable AdjacentTable
        {
            get
            {
                // The path is built from RootPath on first access and the table is then cached, so
                // RootPath must be set before anything reads this property.
                if (adjTable == null)
                {
                    if (!File.Exists(RootPath + "/adjacent.tbl"))
                    {
                        Console.WriteLine("You must first make adjacent.tbl");
                        throw new Exception("Missing file!");
                    }
                    adjTable = new AdjacentTable(RootPath + "/adjacent.tbl");
                }
                return adjTable;
            }
        }
        private static AdjacentTable adjTable = null;

		/// <summary>
		/// These initializers run when Global is first touched. IdToColor reads ids.csv from the
		/// working directory, not from RootPath.
		/// </summary>
		public static ColorToId ColorToId = new ColorToId(true);
		public static IdToColor IdToColor = new IdToColor(true);
		public static string RootPath = "map";
	}

	public class IdToColor
	{
		public const string IdMapPath = "ids.csv";
		List<RgbData> provinceColors = new List<RgbData>(3000);

		public IdToColor(string path)
		{
			this.FromFile(path);
		}

		public IdToColor()
		{
		}

		public IdToColor(bool addDefault)
		{
			if (addDefault)
			{
				if (File.Exists(IdMapPath)) { this.FromFile(IdMapPath); }
				// When ids.csv exists, its 4000 slots come first and the generated colors land at
				// 4000 to 7999, so the indexer returns the file's colors.
				for (ushort i=0; i < 4000; i++)
				{
					// The twelve low bits of the id are permuted and split into three nibbles,
					// which go into the high halves of red, green and blue, with alpha 0xFF. For
					// example, id 1 gives (128,0,0), id 2 gives (0,128,0), id 4 gives (0,0,128)
					// and id 8 gives (64,0,0).
					int c = ((i & 512) >> 1) |
						((i & 64) << 3) |
						((i & 8) << 7) |
						((i & 1) << 11) |
						((i & 1024) >> 6) |
						((i & 128) >> 2) |
						((i & 16) << 2) |
						((i & 2) << 6) |
						((i &2048) >> 11) |
						((i & 256) >> 7) |
						((i & 32) >> 3) |
						((i & 4) << 1);
					c = (c & 3840) << 12 | (c & 240) << 8 | (c & 15) << 4;
					c |= -16777216;
					this.provinceColors.Add((RgbData)System.Drawing.Color.FromArgb(c));
				}
			}
		}

		private void FromFile(string path)
		{
			int i;
			for (i = 0; i < 4000; i++)
			{ this.provinceColors.Add(new RgbData()); }
			var lines = File.ReadAndCleanLines(path);
			string[] s;
			ushort id;
			byte r;
			byte g;
			byte b;

			foreach (string line in lines)
			{
				s = line.Split(';');
				// A line with fewer than four fields ends the read, keeping the entries already
				// stored.
				if (s.Length < 4)
				{
					return;
				}
				id = ushort.Parse(s[0]);
				r = byte.Parse(s[1]);
				g = byte.Parse(s[2]);
				b = byte.Parse(s[3]);

				// Ids must be below 4000, the number of slots that were prefilled.
				this.provinceColors[id] = new RgbData(r, g, b);
			}
		}

		public RgbData this[int id]
		{
			get
			{
				return this.provinceColors[id];
			}
		}
	}
}
