/*
 * Holds a table from RGB province colors to ushort ids. It is filled from a semicolon-separated
 * file, or, when no ids.csv exists, from a generated layout that spreads id bits across the color
 * channels. Lookups go through the indexers, which turn an unknown color into id 0 after a console
 * prompt.
 */
using System;
using System.Collections.Generic;
using CoreLib;
using CoreLib.Graphics;
using CoreLib.Io;

namespace MapUtility
{
	// Maps province colors to their ids, read from a CSV file (id;r;g;b)
	// or generated from the default color layout.
	public class ColorToId
	{
		private Dictionary<RgbData, ushort> provinceColors = new Dictionary<RgbData, ushort>(3000);

		public ColorToId(string path)
		{
			this.FromFile(path);
		}

		public ColorToId()
		{
		}

		public ColorToId(bool loadDefault)
		{
			if (loadDefault)
			{
				if (File.Exists("ids.csv"))
				{
					this.FromFile("ids.csv");
				}
				else
				{
					for (ushort i = 0; i < 4000; i++)
					{
						// scatter the id bits into three 4 bit color channels
						int argb = (i & 0x200) >> 1 | (i & 0x40) << 3 | (i & 0x8) << 7 | (i & 0x1) << 11
							| (i & 0x400) >> 6 | (i & 128) >> 2 | (i & 0x10) << 2 | (i & 0x2) << 6
							| (i & 0x800) >> 11 | (i & 256) >> 7 | (i & 32) >> 3 | (i & 4) << 1;

						// Moves each 4-bit group into the high nibble of red, green and blue; for
						// i = 1 the first step gives 0x800, which becomes 0x800000, so id 1 gets R
						// = 128, G = 0, B = 0.
						argb = (argb & 0x0F00) << 12 | (argb & 0x00F0) << 8 | (argb & 0x000F) << 4;
						argb |= unchecked((int)0xFF000000);

						System.Drawing.Color c = System.Drawing.Color.FromArgb(argb);

						this.AddValue(new RgbData(c.R, c.G, c.B), i);
					}
				}
			}
		}

		private void FromFile(string path)
		{
			List<string> lines = File.ReadAndCleanLines(path);

			foreach (string line in lines)
			{
				string[] split = line.Split(';');

				// Stops reading at the first line with fewer than four fields, so no later line is
				// loaded.
				if (split.Length < 4)
				{
					return;
				}

				ushort id = ushort.Parse(split[0]);
				byte r = byte.Parse(split[1]);
				byte g = byte.Parse(split[2]);
				byte b = byte.Parse(split[3]);

				// An id already present keeps its first color; a repeated color with a new id
				// makes Add throw.
				if (!this.provinceColors.ContainsValue(id))
				{
					this.provinceColors.Add(new RgbData(r, g, b), id);
				}
			}
		}

		public ushort this[RgbData color]
		{
			get
			{
				try
				{
					return this.provinceColors[color];
				}
				catch (KeyNotFoundException)
				{
					Console.WriteLine("Color not found in id table!");
					Console.WriteLine(color.ToString());
					Console.WriteLine("Press any key to continue, or forcibly close the program now");
					Console.ReadKey();

					// Storing the missing color as 0 makes later lookups of it return 0 without
					// prompting again.
					this.provinceColors.Add(color, 0);
					return 0;
				}
			}
		}

		public ushort this[byte R, byte G, byte B]
		{
			get { return this[new RgbData(R, G, B)]; }
		}

		public bool TryGetValue(RgbData key, out ushort value)
		{
			return this.provinceColors.TryGetValue(key, out value);
		}

		public void AddValue(RgbData key, ushort value)
		{
			this.provinceColors.Add(key, value);
		}
	}
}
