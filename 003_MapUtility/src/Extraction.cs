/*
 * Cuts the lightmap into rectangular regions and writes grayscale, province-ID, tile and border
 * PNGs for each one into the exported maps directory. DefaultExtract also writes an images.txt
 * that lists a square grid of region names, then calls ExtractImages. ExtractImages clips each
 * region to the lightmap size and queues one ExtractFileTask per region. Each task runs
 * ExtractSection against a per-thread Lightmap obtained through Map.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CoreLib;
using CoreLib.Graphics;
using CoreLib.Io;
using Rectangle = System.Drawing.Rectangle;

namespace MapUtility
{
	public static class Extraction
	{
		/// <summary>
		/// ThreadStatic gives each thread its own Lightmap, so tasks on different threads never
		/// share an instance. The null initializer runs on only one thread; other threads start
		/// with the default null, which the getter handles.
		/// </summary>
		[ThreadStatic]
		private static Lightmap map = null;
		public static Lightmap Map
		{
			get
			{
				// The first access on each thread loads the lightmap and its tile data, so every
				// thread pays that cost once.
				if (Extraction.map == null)
				{
					Extraction.map = new Lightmap(LightmapOption.LightMap1, Settings.GamePath + "/map");
					Extraction.map.LoadTileData();
				}
				return Extraction.map;
			}
		}

		public static void DefaultExtract()
		{
			Log.WriteLine("Extracting from command -extract");
			if (!System.IO.Directory.Exists(Shared.ExportedMapsDirectory))
			{
				System.IO.Directory.CreateDirectory(Shared.ExportedMapsDirectory);
				Log.WriteLine("Successfully created exported maps directory.");
			}
			else { Log.WriteLine("Did not need to create exported maps directory."); }

			// The same count is used for both axes, so the grid is 8x8 (64 regions) or 4x4 (16
			// regions).
			int numImages = (Settings.HasFourLightmaps) ? 8 : 4;

			using (var images = new System.IO.StreamWriter(Shared.ExportedMapsDirectory + "/" + Global.ImageListingPath))
			{
				int x, y;
				for (x = 0; x < numImages; x++)
				{
					for (y = 0; y < numImages; y++)
					{
						int ax = x * Settings.SmallestLmWidth;
						int ay = y * Settings.SmallestLmHeight;
						// Each line is "name;x;y", and the name matches the map_{x}_{y} prefix
						// that the extract methods give their output files.
						images.WriteLine("map_{0}_{1}.png;{0};{1}", ax, ay);
					}
				}
			}
			Log.WriteLine("Successfully created default images.txt");

			// Extracts the same grid that images.txt lists, starting at offset 0.
			ExtractImages(0, 0, Settings.SmallestLmWidth, Settings.SmallestLmHeight, numImages, numImages);

		}

		public static void ExtractImages(int offsetX, int offsetY, int imageSizeX, int imageSizeY, int numImagesX, int numImagesY)
		{
			// Reading AdjacentTable forces it to load now, so a missing adjacent.tbl throws before
			// any work is queued. The string result is discarded.
			Global.AdjacentTable.ToString();
			System.IO.Directory.CreateDirectory(Shared.ExportedMapsDirectory);
			Log.WriteLine("Extracting images with following parameters: OffsetX={0} OffsetY={1} ImageSizeX={2} ImageSizeY={3} NumImagesX={4} NumImagesY={5}",
			              offsetX, offsetY, imageSizeX, imageSizeY, numImagesX, numImagesY);

			Log.WriteLine("Loading lightmap at {0}", Settings.GamePath + "/map");

			// Assigned before any task is queued, so every task sees Plain in Lightmap.Scales.
			Lightmap.Scales = Lightmap.Colorscales.Plain;
			TaskQueue queue = new TaskQueue();

			int imageX, imageY, preCalcX, preCalcY;
			Rectangle bounds;
			for (imageX = 0; imageX < numImagesX; imageX++)
			{
				for (imageY = 0; imageY < numImagesY; imageY++)
				{
					// Region origins step by the image size from the offset. With offset 0 and
					// size 72, region (2,1) starts at (144,72).
					preCalcX = offsetX + imageX * imageSizeX;
					preCalcY = offsetY + imageY * imageSizeY;
					bounds = new Rectangle(preCalcX, preCalcY, imageSizeX, imageSizeY);
					// Regions that start at or beyond the lightmap's width or height are dropped,
					// and regions that overrun an edge are shortened. For example, with Lm1Width
					// 100, a region at X 90 of width 20 has Right 110 and is cut to width 10.
					if (bounds.X < Settings.Lm1Width && bounds.Y < Settings.Lm1Height)
					{
						if (bounds.Right > Settings.Lm1Width)
						{ bounds.Width = Settings.Lm1Width - bounds.X; }
						if (bounds.Bottom > Settings.Lm1Height)
						{ bounds.Height = Settings.Lm1Height - bounds.Y; }
						queue.Add(new ExtractFileTask(bounds));
					}
				}
			}
			// All regions are queued before StartWork, and the completion messages are written
			// after FinishAll.
			queue.StartWork();
			queue.FinishAll();
			Console.WriteLine();
			Console.WriteLine();
			Console.WriteLine("Done extracting images.");
			Log.WriteLine("Done extracting images with following parameters: OffsetX={0} OffsetY={1} ImageSizeX={2} ImageSizeY={3} NumImagesX={4} NumImagesY={5}",
			              offsetX, offsetY, imageSizeX, imageSizeY, numImagesX, numImagesY);
		}

		private static void ExtractSection(Lightmap lm, Rectangle bounds)
		{
			string s = String.Format("Doing the following image: Offset=({0},{1}), Size=({2},{3})", bounds.X.ToString(), bounds.Y.ToString(), bounds.Width.ToString(), bounds.Height.ToString());

			Console.WriteLine(s);
			Log.WriteLine(s);

			// The four outputs share the name map_{X}_{Y} with the suffixes .colorscales, .ProvID,
			// .tiles and .borders.
			Extraction.ExtractGrayscale(lm, bounds);
			Extraction.ExtractOwnershipImage(lm, bounds);
			Extraction.ExtractTileImage(lm, bounds);
			Extraction.ExtractBorders(lm, bounds);

			s = String.Format("Done doing the following image: Offset=({0},{1}), Size=({2},{3})", bounds.X.ToString(), bounds.Y.ToString(), bounds.Width.ToString(), bounds.Height.ToString());

			Console.WriteLine(s);
			Log.WriteLine(s);
		}

		private static void ExtractGrayscale(Lightmap map, Rectangle bounds)
		{
			String s = String.Format("Extracting grayscale of ({0},{1}), Size=({2},{3})", bounds.X.ToString(), bounds.Y.ToString(), bounds.Width.ToString(), bounds.Height.ToString());
			Console.WriteLine(s);
			Log.WriteLine(s);

			var grayscaleGenerated = map.GetTrueColoredGrayscaleLayer(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			var grayscaleImage = grayscaleGenerated.ConvertToGrayscale();
			var grayscaleData = (System.Drawing.Bitmap)grayscaleImage.InternalBitmap;
			var path = String.Format("{2}/map_{0}_{1}.colorscales.png", bounds.X.ToString(), bounds.Y.ToString(), Shared.ExportedMapsDirectory);
			// Retries the save until it succeeds, with no limit. A persistent failure such as a
			// locked file spins forever and logs each attempt.
			while (true)
			{
				try
				{ grayscaleData.Save(path, System.Drawing.Imaging.ImageFormat.Png); }
				catch (System.Exception ex)
				{
					Log.WriteException(ex);
					continue;
				}
				break;
			}
			grayscaleImage.Dispose();
		}

		private static void ExtractBorders(Lightmap map, Rectangle bounds)
		{
			string s = String.Format("Extracting border image of ({0},{1}), Size=({2},{3})", bounds.X.ToString(), bounds.Y.ToString(), bounds.Width.ToString(), bounds.Height.ToString());

			Console.WriteLine(s);
			Log.WriteLine(s);

			var borders = map.GetBorderLayer(bounds.X, bounds.Y, bounds.Width, bounds.Height);

			// When the border layer is null, no border file is written for this region.
			if (borders != null)
			{
				while (true)
				{
					try { borders.InternalBitmap.Data.Save(String.Format("{2}/map_{0}_{1}.borders.png", bounds.X, bounds.Y, Shared.ExportedMapsDirectory), System.Drawing.Imaging.ImageFormat.Png); }
					catch (Exception ex)
					{
						Log.WriteException(ex);
						continue;
					}
					break;
				}
				borders.InternalBitmap.Data.Dispose();
			}
		}

		private static void ExtractTileImage(Lightmap map, Rectangle bounds)
		{
			string s = String.Format("Extracting tile image of ({0},{1}), Size=({2},{3})", bounds.X.ToString(), bounds.Y.ToString(), bounds.Width.ToString(), bounds.Height.ToString());

			Console.WriteLine(s);
			Log.WriteLine(s);

			var tiles = map.CreateTilesImage(bounds.X, bounds.Y, bounds.Width, bounds.Height);

			ImageData<ArgbData> tileImage;

			// A region whose tile image is all one value writes no tiles file.
			if (!tiles.AllIsSame())
			{
				tileImage = new ImageData<ArgbData>(tiles.Width, tiles.Height);
				var pal = tiles.InternalBitmap.Data.Palette;
				// Each pixel's palette index is looked up in the bitmap's palette and stored as
				// ARGB, so the saved PNG holds full colors rather than indices.
				for (int i = 0; i < tileImage.Size; i++)
				{
					tileImage[i] = ArgbData.ToData(pal.Entries[tiles[i]]);
				}

				while (true)
				{
					try { tileImage.InternalBitmap.Data.Save(String.Format("{2}/map_{0}_{1}.tiles.png", bounds.X, bounds.Y, Shared.ExportedMapsDirectory), System.Drawing.Imaging.ImageFormat.Png); }
					catch (Exception ex)
					{
						Log.WriteException(ex);
						continue;
					}
					break;
				}
			}
		}

		private static void ExtractOwnershipImage(Lightmap map, Rectangle bounds)
		{
			string s = String.Format("Extracting ownership image of ({0},{1}), Size=({2},{3})", bounds.X.ToString(), bounds.Y.ToString(), bounds.Width.ToString(), bounds.Height.ToString());

			Console.WriteLine(s);
			Log.WriteLine(s);

			var mapOwnership = map.GetColoring(bounds.X, bounds.Y, bounds.Width, bounds.Height, Lightmap.ColorByProvinceId, false);
			var mapOwnershipColored = (System.Drawing.Bitmap)mapOwnership.InternalBitmap;

			while (true)
			{
				try { mapOwnershipColored.Save(String.Format("{2}/map_{0}_{1}.ProvID.png", bounds.X, bounds.Y, Shared.ExportedMapsDirectory), System.Drawing.Imaging.ImageFormat.Png); }
				catch (Exception ex)
				{
					Log.WriteException(ex);
					continue;
				}
				break;
			}
			mapOwnership.Dispose();
		}

		private class ExtractFileTask : CoreLib.Task
		{
			private Rectangle bounds;

			/// <summary>
			/// A task keeps only its rectangle. The Lightmap is taken when the task runs, from the
			/// running thread's Map.
			/// </summary>
			public ExtractFileTask(Rectangle bounds)
				: base("aaa-iii")
			{
				this.bounds = bounds;
			}

			public override string Description
			{
				get { return String.Format("Extracting image at ({0},{1})", this.bounds.X.ToString(), this.bounds.Y.ToString()); }
			}

			public override void TaskOverride()
			{
				Extraction.ExtractSection(Extraction.Map, this.bounds);
			}
		}
	}
}
