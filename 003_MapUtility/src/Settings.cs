/*
 * Loads key=value pairs from settings.txt once, in the static constructor, and derives readonly
 * lightmap and format settings from them. Defaults are written back for most keys that are missing
 * or unparsable. Every SetValue call rewrites the whole file from the dictionary. Lightmaps two to
 * four are halvings of the first, and the smallest depends on the lightmap count. The max province
 * number is cached in a field shared by both query methods, one of which prompts on the console
 * when no positive value is stored.
 */
using System;
using System.Collections.Generic;
using CoreLib;
using CoreLib.Io;

namespace MapUtility
{
	// Used to store setting in a settings file, to make life easier.
	// If the game version changes the lightmap bounds can be updated
	// in the file to accomodate the changes.
	public static class Settings
	{
		// settings file keys
		private const string MaxProvinceNumberKey = "MaxProvinceNumber";
		private const string GamePathKey = "GamePath";
		private const string Lightmap1WidthKey = "Lightmap1Width";
		private const string Lightmap1HeightKey = "Lightmap1Height";
		private const string NumLightmapsKey = "NumLightmaps";
		private const string LightmapOffsetWidthKey = "LightmapOffsetWidth";
		private const string IdsAreNewWayKey = "IdsAreNewWay";
		private const string IndexTblValueWidthKey = "IndexTblValueWidth";
		private const string AdjacentTableEntryCountKey = "AdjacentTableEntryCount";

		// note that settings file keys are case sensitive!
		private static Dictionary<string, string> data = new Dictionary<string, string>();

		/// <summary>
		/// Cache shared by QueryMaxProvinceNumber and GetMaxProvNumber; null until one of them
		/// finds or is given a value.
		/// </summary>
		private static int? maxProvNumber = null;

		public static readonly bool HasFourLightmaps;
		public static readonly bool LmOffsetsAreFourBytes;
		public static readonly bool IdsAreNewWay;
		public static readonly bool IndexTblValuesAreFourBytes;

		public static readonly int Lm1Width;
		public static readonly int Lm1Height;

		public static readonly int Lm2Width;
		public static readonly int Lm2Height;

		public static readonly int Lm3Width;
		public static readonly int Lm3Height;

		public static readonly int Lm4Width;
		public static readonly int Lm4Height;

		public static readonly int SmallestLmWidth;
		public static readonly int SmallestLmHeight;

		/// <summary>
		/// Set to -1 when the key is missing or not a number; that default is not written back to
		/// the file.
		/// </summary>
		public static readonly int AdjacentTableEntryCount;

		static Settings()
		{
			if (File.Exists("settings.txt"))
			{
				List<string> lines = File.ReadAndCleanLines("settings.txt");

				foreach (string line in lines)
				{
					string[] split = line.Split('=');

					// Lines without exactly one '=' are skipped, including values that themselves
					// contain '='.
					if (split.Length == 2)
					{
						split[0] = split[0].Trim();
						split[1] = split[1].Trim();

						// Dictionary.Add throws on a repeated key, so a key listed twice makes the
						// static constructor fail.
						data.Add(split[0], split[1]);
					}
				}

				// if the lightmaps are a different size the top left pixel coordinates can be changed so that the map code makes no changes
				if (!Int32.TryParse(GetValue(Settings.Lightmap1WidthKey), out Lm1Width))
				{
					Lm1Width = 936;
					SetValue(Settings.Lightmap1WidthKey, Lm1Width.ToString());
				}

				if (!Int32.TryParse(GetValue(Settings.Lightmap1HeightKey), out Lm1Height))
				{
					Lm1Height = 360;
					SetValue(Settings.Lightmap1HeightKey, Lm1Height.ToString());
				}

				// process number of lightmaps
				int number;

				if (!Int32.TryParse(GetValue(Settings.NumLightmapsKey), out number))
				{
					HasFourLightmaps = true;
					SetValue(Settings.NumLightmapsKey, "4");
				}
				else
				{
					HasFourLightmaps = number == 4;
				}

				// next process where they are located
				int lmOffsetWidth;

				if (!Int32.TryParse(GetValue(Settings.LightmapOffsetWidthKey), out lmOffsetWidth))
				{
					LmOffsetsAreFourBytes = true;
					SetValue(Settings.LightmapOffsetWidthKey, "4");
				}
				else
				{
					LmOffsetsAreFourBytes = lmOffsetWidth == 4;
				}

				// the width of the index table values, default to four bytes
				int indexTblWidth;

				if (!Int32.TryParse(GetValue(Settings.IndexTblValueWidthKey), out indexTblWidth))
				{
					IndexTblValuesAreFourBytes = true;
					SetValue(Settings.IndexTblValueWidthKey, "4");
				}
				else
				{
					IndexTblValuesAreFourBytes = indexTblWidth == 4;
				}

				// the number of adjacent table entries
				if (!Int32.TryParse(GetValue(Settings.AdjacentTableEntryCountKey), out AdjacentTableEntryCount))
				{
					AdjacentTableEntryCount = -1;
				}

				// and last the id (pixel owners) are old way or new way
				string idsAreNewWayString = Settings.GetValue(Settings.IdsAreNewWayKey);

				// Only the exact lower-case text false turns this off; a missing key or any other
				// text leaves it true, and nothing is written back here.
				if (idsAreNewWayString == "false")
				{
					IdsAreNewWay = false;
				}
				else
				{
					IdsAreNewWay = true;
				}
			}
			else
			{
				// defaults
				Lm1Width = 936;
				Lm1Height = 360;
				HasFourLightmaps = true;
				LmOffsetsAreFourBytes = true;
				IdsAreNewWay = true;
				IndexTblValuesAreFourBytes = true;
				AdjacentTableEntryCount = -1;

				// Each SetValue saves, so a new file is written six times; the adjacent entry
				// count and max province number are not included.
				SetValue(Settings.Lightmap1WidthKey, Lm1Width.ToString());
				SetValue(Settings.Lightmap1HeightKey, Lm1Height.ToString());
				SetValue(Settings.NumLightmapsKey, "4");
				SetValue(Settings.LightmapOffsetWidthKey, "4");
				SetValue(Settings.IdsAreNewWayKey, "true");
				SetValue(Settings.IndexTblValueWidthKey, "4");
			}

			// calculate the LM widths
			Lm2Width = Lm1Width / 2;
			// Integer halving of the default 936 by 360 gives 468 by 180, 234 by 90 and 117 by 45.
			Lm3Width = Lm2Width / 2;
			Lm4Width = Lm3Width / 2;

			// calculate lightmap heights
			Lm2Height = Lm1Height / 2;
			Lm3Height = Lm2Height / 2;
			Lm4Height = Lm3Height / 2;

			// calculate lightmap smallest heights/widths
			SmallestLmHeight = (HasFourLightmaps ? Settings.Lm4Height : Settings.Lm3Height);
			SmallestLmWidth = (HasFourLightmaps ? Settings.Lm4Width : Settings.Lm3Width);

			int maxProvinceNumber;

			// MaxProvinceNumber stays 0 when the key is missing or not a number; unlike
			// QueryMaxProvinceNumber, zero and negative stored values are accepted here.
			if (Int32.TryParse(GetValue(MaxProvinceNumberKey), out maxProvinceNumber))
			{
				MaxProvinceNumber = maxProvinceNumber;
			}
		}

		public static string GetValue(string key)
		{
			string value;

			if (!data.TryGetValue(key, out value))
			{
				return String.Empty;
			}
			else
			{
				return value;
			}
		}

		public static void SetValue(string key, string value)
		{
			data[key] = value;

			Save();
		}

		public static bool TryGetValue(string key, out string value)
		{
			if (data.TryGetValue(key, out value))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private static void Save()
		{
			// Passing false overwrites the file; entries go one per line as key=value in
			// dictionary enumeration order.
			using (System.IO.StreamWriter stream = new System.IO.StreamWriter("settings.txt", false))
			{
				foreach (KeyValuePair<string, string> keyValue in data)
				{
					stream.Write(keyValue.Key);
					stream.Write('=');
					stream.Write(keyValue.Value);
					stream.WriteLine();
				}
			}
		}

		public static int QueryMaxProvinceNumber()
		{
			if (maxProvNumber != null)
			{
				return maxProvNumber.Value;
			}

			int val;

			// A missing, unparsable, zero or negative stored value leads to the prompt.
			if (!Int32.TryParse(GetValue(MaxProvinceNumberKey), out val) || (val <= 0))
			{
				while (true)
				{
					System.Console.WriteLine("What is the max province number?");
					System.Console.WriteLine("(HoIDD 1.0-1.3a, HoIDDA 1.0-1.2: 2608)");
					System.Console.WriteLine("(Victoria 1.0-?, VR 1.0-1.1: 2864)");
					System.Console.WriteLine("(CK 1.0-?, CKDV 1.0-?: 1004");

					// Any integer ends the loop, including zero or negative ones, and the answer
					// is saved to the file.
					if (Int32.TryParse(System.Console.ReadLine(), out val))
					{
						break;
					}
					else
					{
						System.Console.WriteLine("Invalid number, try again!");
					}
				}

				maxProvNumber = val;
				SetValue(MaxProvinceNumberKey, val.ToString());

				return maxProvNumber.Value;
			}
			else
			{
				maxProvNumber = val;
				return val;
			}
		}

		public static int? GetMaxProvNumber()
		{
			if (maxProvNumber != null)
			{
				return maxProvNumber;
			}

			int val;

			// Never prompts; returns null when the key is missing or unparsable, but caches any
			// parsed value, even zero or negative, which QueryMaxProvinceNumber then returns as
			// is.
			if (Int32.TryParse(GetValue(MaxProvinceNumberKey), out val))
			{
				maxProvNumber = val;
				return val;
			}
			else
			{
				return null;
			}
		}

		public static int MaxProvinceNumber { get; private set; }

		public static string GamePath
		{
			get
			{
				string value;

				// A missing key is added as an empty value and saved, so reading the path can
				// rewrite settings.txt.
				if (!TryGetValue(GamePathKey, out value))
				{
					SetValue(GamePathKey, String.Empty);
					return String.Empty;
				}

				return value;
			}

			set
			{
				SetValue(GamePathKey, value);
			}
		}
	}
}
