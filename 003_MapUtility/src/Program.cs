/*
 * The entry point loads the log, processes the command-line arguments, and saves the log on exit.
 * With no arguments it runs the default extract. Otherwise it checks that lightmap1.tbl exists and
 * handles each argument in order: -help, plain -extract, and the parameterized -extract(...).
 */
using System;
using System.Linq;
using CoreLib;
using CoreLib.Graphics;

namespace MapUtility
{
	class Program
	{
		static void Main(string[] args)
		{
			Log.Load();
			Log.WriteLine("Successfully reached start.");

			StartupWork(args);

			Log.WriteLine("Exiting as all tasks are completed.");
			Log.Save();
		}

		private static void StartupWork(string[] args)
		{
			// RootPath is set first so that later reads of Global.RootPath, such as those for the
			// colorscales file and adjacent.tbl, use the game's map folder.
			Global.RootPath = Settings.GamePath + "/map";
			Console.Title = Shared.ProductName + " v" + AssemblyEx.GetVersion();

			if (args.Length != 0)
			{
				Log.WriteLine("ARGUMENTS: ");
				for (int i=0; i < args.Length; i++)
				{ Log.WriteLine("Argument {0}: {1}", i.ToString(), args[i]); }

				// Only the path with arguments checks for lightmap1.tbl; the path without
				// arguments goes straight to the default extract.
				string tblPath = Settings.GamePath + "/map/lightmap1.tbl";
				if (!System.IO.File.Exists(tblPath))
				{
					Console.WriteLine("Lightmap1.tbl was not found. Check that GamePath in settings.txt is correct.");
					Console.WriteLine("Press any key to continue...");
					Log.WriteLine("MapViewer is exiting because lightmap1.tbl was not found.");
					Log.WriteLine("Searched path was {0}", tblPath);
					Console.ReadKey();
					return;
				}

				foreach (string arg in args)
				{
					// The match is a case-insensitive prefix test, so any argument starting with
					// -help prints the text.
					if (arg.Length >= 5 && arg.Substring(0, 5).ToLower() == "-help")
					{
						Console.WriteLine(Shared.ProductName + " v" + AssemblyEx.GetVersion());
						Console.WriteLine();
						Console.Write(
@"
COMMAND-LINE ARGUMENTS

-extract([offsetX],[offsetY],[imageSizeX],[imageSizeY],[numImagesX],[numImagesY])
Extracts parts of the map in .png files.
Blocks are groups of 32x32 pixels. There are {0}x{1} blocks in lightmap1.
offsetX, offsetY: The top-left image's offset from the top-left of the map in blocks.
imageSizeX, imageSizeY: The size of each image you want to extract.
numImagesX, numImagesY: How many images to extract in the x and y directions.
Warning: Extracting too much could lead to running out of memory and then crashing.
Note that there cannot be any spaces.

-extract
Same as -extract(0,0,72,72,13,5), but also creates a default images.txt.

-help: Shows this help

",Settings.Lm1Width, Settings.Lm1Height);
					}

					// Plain -extract must match exactly, including case, while the parameterized
					// form below compares its prefix case-insensitively.
					if (arg.Length == 8 && arg == "-extract")
					{
						Extraction.DefaultExtract();
					}

					if (arg.Length > 8 && arg.Substring(0, 8).ToLower() == "-extract")
					{
						Log.WriteLine("Ordered to do specific extract");
						string s = arg;
						// For -extract(0,0,72,72,13,5), dropping the first eight characters leaves
						// (0,0,72,72,13,5), and trimming the parentheses leaves six
						// comma-separated integers. Fewer than six values throw
						// IndexOutOfRangeException, and values that are not numbers throw
						// FormatException.
						s = s.Substring(8);
						s = s.Trim('(', ')');
						var splitted = s.Split(',');

						int offsetX = int.Parse(splitted[0]);
						int offsetY = int.Parse(splitted[1]);
						int imageSizeX = int.Parse(splitted[2]);
						int imageSizeY = int.Parse(splitted[3]);
						int numImagesX = int.Parse(splitted[4]);
						int numImagesY = int.Parse(splitted[5]);

						Log.WriteLine("Parse of arguments successful.");
						Extraction.ExtractImages(offsetX, offsetY, imageSizeX, imageSizeY, numImagesX, numImagesY);
					}
				}

				Log.WriteLine("All arguments have been processed, and now exiting.");
				return;
			}
			Log.WriteLine("Since there were no arguments, doing default extract");
			Extraction.DefaultExtract();
		}
	}
}
