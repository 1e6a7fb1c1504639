/*
 * Maps numeric ids to RGB colors that are read from a semicolon-separated file, generated, or
 * both; the indexer serves them by position in one list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CoreLib.Graphics;

namespace MapUtility
{
    public class IdToColor
    {
        public const string IdMapPath = "ids.csv";

        private List<RgbData> provinceColors = new List<RgbData>(3000);

        public IdToColor(string path)
        {
            FromFile(path);
        }

        public IdToColor() { }
        /// <summary>
        /// With addDefault, an existing ids.csv fills indices 0 to 3999 first, so the 4000
        /// generated colors that follow land at 4000 to 7999. Without the file, the generated
        /// colors occupy 0 to 3999.
        /// </summary>
        public IdToColor(bool addDefault)
        {
            if (addDefault)
            {
                if (CoreLib.Io.File.Exists(IdMapPath))
                    FromFile(IdMapPath);

                // The 12 bits of i are permuted, and each nibble then becomes the high nibble of
                // R, G or B. For i = 1, bit 0 moves to bit 11, giving 0x800, which becomes red
                // 128, green 0, blue 0.
                for (ushort i = 0; i < (ushort)4000; i++)
                {
                    // swap parts of the byte to decrease color similarity
                    int x = ((i & (1 << 9)) >> 1) | ((i & (1 << 6)) << 3) | ((i & (1 << 3)) << 7) |
                            ((i & (1 << 0)) << 11) | ((i & (1 << 10)) >> 6) | ((i & (1 << 7)) >> 2) |
                            ((i & (1 << 4)) << 2) | ((i & (1 << 1)) << 6) | ((i & (1 << 11)) >> 11) |
                            ((i & (1 << 8)) >> 7) | ((i & (1 << 5)) >> 3) | ((i & (1 << 2)) << 1);

                    // spread 3 nibbles over 3 bytes
                    x = ((x & 0xF00) << 12) | ((x & 0x0F0) << 8) | ((x & 0x00F) << 4);

                    // set alpha to 255
                    x |= ((-1) << 24);

                    // convert to a color
                    provinceColors.Add(System.Drawing.Color.FromArgb(x));
                }
            }
        }

        private void FromFile(string path)
        {
            // Each load first appends 4000 blank entries, so ids read from the file must be 0 to
            // 3999 or the assignment below throws.
            for (int i = 0; i < 4000; i++)
            {
                provinceColors.Add(new RgbData());
            }

            var lines = CoreLib.Io.File.ReadAndCleanLines(path);

            foreach (var line in lines)
            {
                var entries = line.Split(';');

                // The first line with fewer than four fields ends loading, and every later line is
                // ignored.
                if (entries.Length < 4)
                    return;

                ushort id = ushort.Parse(entries[0]);
                byte r = byte.Parse(entries[1]);
                byte g = byte.Parse(entries[2]);
                byte b = byte.Parse(entries[3]);
                provinceColors[id] = new RgbData(r, g, b);
            }
        }

        public RgbData this[int id]
        {
            get { return provinceColors[id]; }
        }
    }
}
