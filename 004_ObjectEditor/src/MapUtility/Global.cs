/*
 * Holds shared map settings: block size constants, the map root folder, a lazily loaded adjacency
 * table, and id/color lookups built when the class is first used. TilesBlocksPerRow is 8192 / 32 =
 * 256.
 */
using System.IO;
using CoreLib.Io;
using CoreLib.Graphics;



namespace MapUtility
{
    public static class Global
    {
        public const int BlockWidth = 32;
        public const int BlockHeight = 32;
        public const int TilesBlocksPerRow = 8192 / BlockWidth;
        public const string ImageListingPath = "images.txt";


		private static AdjacentTable adjTable;
		public static AdjacentTable AdjacentTable
		{
			get { 
				// The table is loaded on first access only. If RootPath\adjacent.tbl is missing,
				// it prints a notice and throws on every access.
				if (adjTable == null)
				{
					if (!CoreLib.Io.File.Exists(RootPath + "\\adjacent.tbl")){
						System.Console.WriteLine("You must first make adjacent.tbl");
						throw new System.Exception("Missing file!");
					}
					adjTable = new AdjacentTable(RootPath + "\\adjacent.tbl"); 
				}
				return adjTable;
			}
		}
	
		public static ColorToId ColorToId = new ColorToId(true);

		public static IdToColor IdToColor = new IdToColor(true);

		public static string RootPath = "map";
    }
}
