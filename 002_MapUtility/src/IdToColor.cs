/*
 * Supplies an RGB colour for each province id, either read from a semicolon-separated file or
 * generated by permuting the bits of the id, so that nearby ids get dissimilar colours.
 */
using System;
using System.Collections.Generic;
using CoreLib.Graphics;
using CoreLib.Io;

namespace MapUtility {
    public class IdToColor {
        public const string IdMapPath = "ids.csv";

        private List<RgbData> provinceColors = new List<RgbData>(3000);

        public IdToColor(string path) {
            FromFile(path);
        }

        public IdToColor() {}

        /// <summary>
        /// When ids.csv exists, its entries fill indices 0 to 3999 first, and the generated colours
        /// are appended after them, so the indexer then returns the file's colours.
        /// </summary>
        public IdToColor(bool addDefault) {
            if (addDefault) {
                if (File.Exists(IdMapPath)) FromFile(IdMapPath);
                for (ushort i = 0; i < 4000; i++) {
                    //Reverse the bits ordering the ID to make the colors more diverse
                    int v = ((i&0x0200) >> 1) | ((i&0x0040) << 3) | ((i&0x0008) << 7) | ((i&0x0001) << 11) | ((i&0x0400) >> 6) | ((i&0x0080) >> 2) | ((i&0x0010) << 2) | ((i&0x0002) << 6) | ((i&0x0800) >> 11) | ((i&0x0100) >> 7) | ((i&0x0020) >> 3) | ((i&0x0004) << 1);
                    // Places each 4-bit group of the 12-bit value in the high nibble of one
                    // channel; for example, v 0x0ABC becomes red 0xA0, green 0xB0, blue 0xC0.
                    v = ((v&0x0F00) << 12) | ((v&0x00F0) << 8) | ((v&0x000F) << 4);
                    // Sets alpha to 255 so the colour is opaque.
                    v |= unchecked((int)0xFF000000);
                    provinceColors.Add((RgbData)System.Drawing.Color.FromArgb(v));
                }
            }
        }

        private void FromFile(string path) {
            // Pre-fills 4000 default entries so that ids can be assigned in any order; ids not in
            // the file keep the default.
            for (int i = 0; i < 4000; i++) provinceColors.Add(new RgbData());
            var lines = CoreLib.Io.File.ReadAndCleanLines(path);
            foreach (var line in lines) {
                var parsed = line.Split(';');
                // A line with fewer than four fields stops reading of every remaining line, not
                // just that one.
                if (parsed.Length < 4) return;
                ushort id = UInt16.Parse(parsed[0]);
                byte r = Byte.Parse(parsed[1]), g = Byte.Parse(parsed[2]), b = Byte.Parse(parsed[3]);
                provinceColors[id] = new RgbData(r, g, b);
            }
        }

        /// <summary>
        /// No bounds check beyond the list's own, so an id outside the filled range throws.
        /// </summary>
        public RgbData this[int id] { get { return provinceColors[id]; } }
    }
}
