/*
 * Holds constants and process-wide shared objects: block size in pixels, lookup tables created
 * when the type is first used, and a lazily opened adjacency table.
 */
using System;
using CoreLib.Io;
using System.IO;

namespace MapUtility {
    public static class Global {
        /// <summary>
        /// Blocks are 32 by 32 pixels; Display divides pixel coordinates by these values to get
        /// block indices.
        /// </summary>
        public const int BlockWidth = 32;
        public const int BlockHeight = 32;
        public const int TilesBlocksPerRow = 256;
        public const string ImageListingPath = "images.txt";

        private static AdjacentTable adjTable;
        public static AdjacentTable AdjacentTable {
            get {
                // Opened on first access only; if adjacent.tbl is missing under RootPath, a
                // console message is written and an exception is thrown.
                if (adjTable == null) {
                    if (!CoreLib.Io.File.Exists(Global.RootPath + "\\adjacent.tbl")) {
                        Console.WriteLine("You must first make adjacent.tbl");
                        throw new Exception("Missing file!");
                    }
                    adjTable = new AdjacentTable(Global.RootPath + "\\adjacent.tbl");
                }
                return adjTable;
            }
        }

        public static ColorToId ColorToId = new ColorToId(true);
        public static IdToColor IdToColor = new IdToColor(true);
        /// <summary>
        /// Relative path, so it resolves against the current directory.
        /// </summary>
        public static string RootPath = "map";
    }
}
