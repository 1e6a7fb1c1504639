/*
 * Maps a color to the index of the palette entry closest to it by straight-line distance over red,
 * green and blue, ignoring alpha, and remembers each answer per input color so repeated lookups
 * skip the scan.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CoreLib.Graphics
{
    public class NearestColorFinder
    {
        Color[] palette;

        Dictionary<Color, int> paletteMap = new Dictionary<Color, int>();
        public NearestColorFinder(IEnumerable<Color> source)
        {
            palette = source.ToArray();
        }

        public int GetNearestColorByIndex(Color color)
        {
            int ret;
            if (!paletteMap.TryGetValue(color, out ret))
            {
                double r = Convert.ToDouble(color.R);
                double g = Convert.ToDouble(color.G);
                double b = Convert.ToDouble(color.B);

                // 500 is above the largest possible distance, about 441.7 for black against white,
                // so the first entry always sets shortest; on ties the earlier index wins because
                // the test is strict.
                double shortest = 500.0;
                for (int i = 0; i < palette.Length; i++)
                {
                    Color check = palette[i];
                    var rr = Math.Pow(Convert.ToDouble(check.R) - r, 2.0);
                    var gg = Math.Pow(Convert.ToDouble(check.G) - g, 2.0);
                    var bb = Math.Pow(Convert.ToDouble(check.B) - b, 2.0);
                    var t = Math.Sqrt(bb + gg + rr);

                    // An exact match ends the scan at once.
                    if (t == 0.0)
                    {
                        ret = i;
                        break;
                    }
                    else if (t < shortest)
                    {
                        shortest = t;
                        ret = i;
                    }
                }
                // With an empty palette the loop does nothing and index 0 is cached.
                paletteMap.Add(color, ret);
            }
            return ret;
        }
        public Color GetNearestColor(Color color)
        {
            return palette[GetNearestColorByIndex(color)];
        }
    }
}
