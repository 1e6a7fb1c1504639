/*
 * Loads a fixed set of named 65-step color gradients from colorscales.csv under Global.RootPath
 * and exposes each one as a property. The outer constructor cuts the file into 26 six-line blocks
 * and passes four lines of each block to the nested Color. Color's constructor places four control
 * colors at positions 0 to 64 and fills the steps between them by linear interpolation. A
 * hard-coded Plain gradient is added after the file ones. Then every gradient gets a display name,
 * which ToString returns.
 */
using System.Collections.Generic;

using System.IO;

using CoreLib.Graphics;

namespace MapUtility
{
    public class Colorscales
    {
        public Colorscales()
        {
            string[] lines = null;
            try
            {
                lines = File.ReadAllLines(Global.RootPath + "\\colorscales.csv");
            }
            catch (FileNotFoundException)
            {
                // If the file is missing, every property, Plain included, stays null, because the
                // constructor stops before anything is built; other read errors still propagate.
                return;
            }
            // The switch below fixes the order of the blocks in the file (block 0 is Black, block
            // 23 is Water and so on), so reordering the file swaps which gradient gets which name.
            for (int i = 0; i < 26; i++)
            {
                int l = i * 6 + 2;

                var color = new Color(lines[l], lines[l + 1], lines[l + 2], lines[l + 3]);

                switch (i)
                {
                    case 00: Black = color; break;
                    case 01: Green = color; break;
                    case 02: Orange = color; break;
                    case 03: LightBlue = color; break;
                    case 04: LightGray = color; break;
                    case 05: LightBrown = color; break;
                    case 06: DarkYellow = color; break;
                    case 07: Yellow = color; break;
                    case 08: DarkGray = color; break;
                    case 09: LightYellow = color; break;
                    case 10: Gray = color; break;
                    case 11: DarkGreen = color; break;
                    case 12: Blue = color; break;
                    case 13: LightRed = color; break;
                    case 14: White = color; break;
                    case 15: DarkBrown = color; break;
                    case 16: Red = color; break;
                    case 17: LightGreen = color; break;
                    case 18: LightOrange = color; break;
                    case 19: Brown = color; break;
                    case 20: DarkBlue = color; break;
                    case 21: DarkRed = color; break;
                    case 22: DarkOrange = color; break;
                    case 23: Water = color; break;
                    case 24: Border = color; break;
                    case 25: BorderOutline = color; break;
                }
            }
            // Plain has three white control points at position 0 and a black one at 64. Its first
            // two segments are therefore empty and the whole ramp runs from white to black; step
            // 32 gets 255 + 32 * (-255/64) = 127.5, truncated to 127.
            Plain = new Color("255;255;255;0", "255;255;255;0", "255;255;255;0", "0;0;0;64");

            Black.Name = "Black";
            Green.Name = "Green";
            Orange.Name = "Orange";
            LightBlue.Name = "Light blue";
            LightGray.Name = "Light gray";
            LightBrown.Name = "Light brown";
            DarkYellow.Name = "Dark yellow";
            Yellow.Name = "Yellow";
            DarkGray.Name = "Dark gray";
            LightYellow.Name = "Light yellow";
            Gray.Name = "Gray";
            DarkGreen.Name = "Dark green";
            Blue.Name = "Blue";
            LightRed.Name = "Light red";
            White.Name = "White";
            DarkBrown.Name = "Dark brown";
            Red.Name = "Red";
            LightGreen.Name = "Light green";
            LightOrange.Name = "Light orange";
            Brown.Name = "Brown";
            DarkBlue.Name = "Dark blue";
            DarkRed.Name = "Dark red";
            DarkOrange.Name = "Dark orange";
            Water.Name = "Water";
            Border.Name = "Border";
            BorderOutline.Name = "Border outline";
            Plain.Name = "Plain";
        }

        public Color Black { get; private set; }

        public Color Green { get; private set; }
        public Color Orange { get; private set; }
        public Color LightBlue { get; private set; }
        public Color LightGray { get; private set; }
        public Color LightBrown { get; private set; }
        public Color DarkYellow { get; private set; }
        public Color Yellow { get; private set; }
        public Color DarkGray { get; private set; }
        public Color LightYellow { get; private set; }
        public Color Gray { get; private set; }
        public Color DarkGreen { get; private set; }
        public Color Blue { get; private set; }
        public Color LightRed { get; private set; }
        public Color White { get; private set; }
        public Color DarkBrown { get; private set; }
        public Color Red { get; private set; }
        public Color LightGreen { get; private set; }
        public Color LightOrange { get; private set; }
        public Color Brown { get; private set; }
        public Color DarkBlue { get; private set; }
        public Color DarkRed { get; private set; }
        public Color DarkOrange { get; private set; }
        public Color Water { get; private set; }
        public Color Border { get; private set; }
        public Color BorderOutline { get; private set; }
        public Color Plain { get; private set; }


        /// <summary>
        /// A ramp of 65 RgbData steps, indices 0 to 64, built from four control lines of the form
        /// R;G;B;position.
        /// </summary>
        public class Color
        {
            private List<RgbData> scales = new List<RgbData>(64 + 1);

            public Color(string line1, string line2, string line3, string line4)
            {
                // Pre-filling all 65 slots makes every index addressable, so control points can be
                // written by position and the indexer never sees a short list.
                for (int i = 0; i < 64 + 1; i++)
                {
                    scales.Add(new RgbData());
                }

                // Row i holds control point i: columns 0 to 2 are R, G and B, and column 3 is its
                // position in the ramp. Every field must parse as a byte, and a position above 64
                // throws when it is used as an index.
                byte[,] tempColor = new byte[4, 4];

                for (byte i = 0; i < 4; i++)
                {
                    string line;
                    switch (i)
                    {
                        case 0: line = line1; break;
                        case 1: line = line2; break;
                        case 2: line = line3; break;
                        default: line = line4; break;
                    }
                    var values = line.Split(';');

                    for (byte j = 0; j < 4; j++)
                    {
                        tempColor[i, j] = byte.Parse(values[j]);
                    }
                    scales[tempColor[i, 3]] = new RgbData(tempColor[i, 0], tempColor[i, 1], tempColor[i, 2]);
                }

                // Each pass interpolates the open interval between control points l and l+1.
                // Positions must not decrease, since a negative span gives the stacks a negative
                // capacity, which throws.
                for (int l = 0; l < 3; l++)
                {
                    int start = tempColor[l, 3];
                    int end = tempColor[l + 1, 3];

                    // Equal positions mean an empty segment; it is skipped, and so are the edge
                    // fills below.
                    if (end - start != 0)
                    {
                        var tempList = new Stack<byte>(end - start);
                        var tempList2 = new Stack<byte>(end - start);
                        var tempList3 = new Stack<byte>(end - start);
                        for (int m = 0; m < 3; m++)
                        {
                            int start2 = tempColor[l, m];
                            // The slope is the change per step over the span. With red going from
                            // 0 to 100 across positions 0 to 4 the slope is 25, so steps 1, 2 and
                            // 3 get 25, 50 and 75 after truncation to byte.
                            float slope = (tempColor[l + 1, m] - tempColor[l, m]) / (float)(end - start);
                            int tempI = 0;
                            for (int o = start + 1; o < end; o++)
                            {
                                tempI++;
                                float correspondingColor = start2 + tempI * slope;
                                switch (m)
                                {
                                    case 0: tempList.Push((byte)(correspondingColor)); break;
                                    case 1: tempList2.Push((byte)(correspondingColor)); break;
                                    case 2: tempList3.Push((byte)(correspondingColor)); break;
                                }
                            }
                        }
                        // The stacks were pushed in rising position order, so popping yields the
                        // highest step first, which matches the write index that counts down from
                        // end-1. In the example above, 75 goes to step 3 and 25 to step 1.
                        while (tempList.Count != 0)
                        {
                            scales[--end] = new RgbData(tempList.Pop(), tempList2.Pop(), tempList3.Pop());
                        }
                        // Steps before the first control point take its color. This fill and the
                        // tail fill run again for every non-empty segment, with the same result
                        // each time.
                        if (tempColor[0, 3] > 0)
                        {
                            for (int k = 0; k < tempColor[0, 3]; k++)
                            {
                                scales[k] = new RgbData(tempColor[0, 0], tempColor[0, 1], tempColor[0, 2]);
                            }
                        }
                        // Steps after the last control point take its color, up to index 64.
                        if (tempColor[3, 3] < 64)
                        {
                            for (int n = 64; n > tempColor[3, 3]; n--)
                            {
                                scales[n] = new RgbData(tempColor[3, 0], tempColor[3, 1], tempColor[3, 2]);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Valid ids are 0 to 64; any other id throws ArgumentOutOfRangeException from the
            /// list.
            /// </summary>
            public RgbData this[int id]
            {
                get { return scales[id]; }
            }

            public string Name { get; set; }

            public override string ToString()
            {
                // Falls back to the type name while Name is null.
                return Name ?? base.ToString();
            }
        }
    }
}
