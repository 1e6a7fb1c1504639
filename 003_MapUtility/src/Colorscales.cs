/*
 * Loads a fixed set of named color ramps from colorscales.csv under Global.RootPath, one property
 * per ramp, and builds one more ramp, Plain, from literal stops. The nested Color class turns four
 * "r;g;b;index" stop lines into a 65-row table (rows 0 to 64). It writes each stop onto its row
 * and linearly interpolates the rows between neighbouring stops. The Colorscales constructor reads
 * the file once, builds each Color in block order, and then names every ramp so that ToString can
 * display it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreLib.Graphics;
using CoreLib.Io;

namespace MapUtility
{
    public class Colorscales
    {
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

        public Colorscales()
        {
            string[] data;
            try
            {
                data = System.IO.File.ReadAllLines(Global.RootPath + "/colorscales.csv");
            }
            catch (FileNotFoundException)
            {
                // If colorscales.csv is missing, the constructor stops here. Every color property,
                // Plain included, then stays null and no names are set.
                return;
            }

            int startIndex;
            for (int i = 0; i < 26; i++)
            {
                startIndex = i * 6 + 2;
                var col = new Color(data[startIndex], data[startIndex + 1], data[startIndex + 2], data[startIndex + 3]);
                // The block's position, not any text in the file, decides which property receives
                // the ramp, so reordering blocks in the CSV reassigns the colors.
                switch (i)
                {
                    case 0:
                        this.Black = col;
                        break;
                    case 1:
                        this.Green = col;
                        break;
                    case 2:
                        this.Orange = col;
                        break;
                    case 3:
                        this.LightBlue = col;
                        break;
                    case 4:
                        this.LightGray = col;
                        break;
                    case 5:
                        this.LightBrown = col;
                        break;
                    case 6:
                        this.DarkYellow = col;
                        break;
                    case 7:
                        this.Yellow = col;
                        break;
                    case 8:
                        this.DarkGray = col;
                        break;
                    case 9:
                        this.LightYellow = col;
                        break;
                    case 10:
                        this.Gray = col;
                        break;
                    case 11:
                        this.DarkGreen = col;
                        break;
                    case 12:
                        this.Blue = col;
                        break;
                    case 13:
                        this.LightRed = col;
                        break;
                    case 14:
                        this.White = col;
                        break;
                    case 15:
                        this.DarkBrown = col;
                        break;
                    case 16:
                        this.Red = col;
                        break;
                    case 17:
                        this.LightGreen = col;
                        break;
                    case 18:
                        this.LightOrange = col;
                        break;
                    case 19:
                        this.Brown = col;
                        break;
                    case 20:
                        this.DarkBlue = col;
                        break;
                    case 21:
                        this.DarkRed = col;
                        break;
                    case 22:
                        this.DarkOrange = col;
                        break;
                    case 23:
                        this.Water = col;
                        break;
                    case 24:
                        this.Border = col;
                        break;
                    case 25:
                        this.BorderOutline = col;
                        break;
                }
            }

            // Plain has three stops on row 0 in white and one on row 64 in black, so only the last
            // segment interpolates. Each channel steps by -255/64 = -3.984375 per row, and
            // truncation gives row 1 = 251, row 32 = 127 and row 63 = 3.
            this.Plain = new Color("255;255;255;0", "255;255;255;0", "255;255;255;0", "0;0;0;64");

            this.Black.Name = "Black";
            this.Green.Name = "Green";
            this.Orange.Name = "Orange";
            this.LightBlue.Name = "Light blue";
            this.LightGray.Name = "Light gray";
            this.LightBrown.Name = "Light brown";
            this.DarkYellow.Name = "Dark yellow";
            this.Yellow.Name = "Yellow";
            this.DarkGray.Name = "Dark gray";
            this.LightYellow.Name = "Light yellow";
            this.Gray.Name = "Gray";
            this.DarkGreen.Name = "Dark green";
            this.Blue.Name = "Blue";
            this.LightRed.Name = "Light red";
            this.White.Name = "White";
            this.DarkBrown.Name = "Dark brown";
            this.Red.Name = "Red";
            this.LightGreen.Name = "Light green";
            this.LightOrange.Name = "Light orange";
            this.Brown.Name = "Brown";
            this.DarkBlue.Name = "Dark blue";
            this.DarkRed.Name = "Dark red";
            this.DarkOrange.Name = "Dark orange";
            this.Water.Name = "Water";
            this.Border.Name = "Border";
            this.BorderOutline.Name = "Border outline";
            this.Plain.Name = "Plain";
        }

        public class Color
        {
            /// <summary>
            /// Valid ids are 0 to 64; any other id throws ArgumentOutOfRangeException from the
            /// list.
            /// </summary>
            public RgbData this[int id]
            {
                get { return this.scales[id]; }
            }

            public string Name { get; set; }

            /// <summary>
            /// The capacity only preallocates. The constructor adds all 65 default rows so that
            /// stops can later be written by index.
            /// </summary>
            private List<RgbData> scales = new List<RgbData>(65);
            public Color(string line1, string line2, string line3, string line4)
            {
                int i;
                for (i = 0; i < 65; i++) { this.scales.Add(new RgbData()); }
                // Fields 0 to 2 of each stop are red, green and blue, and field 3 is the row the
                // stop sits on.
                var colors = new byte[4, 4];
                // the color index from line represents a row in the 2d array colors[]

                byte index;
                string[] split;
                byte field;

                for (index = 0; index < 4; index++)
                {
                    string line;
                    switch (index)
                    {
                        // The default branch covers index 0, so line1 is stop 0 and line2 to line4
                        // follow in order.
                        default: line = line1; break;
                        case 1: line = line2; break;
                        case 2: line = line3; break;
                        case 3: line = line4; break;
                    }
                    split = line.Split(';');
                    // Each line needs at least four semicolon-separated fields, each from 0 to
                    // 255, or parsing throws. A stop row above 64 throws when it is written.
                    for (field = 0; field < 4; field++)
                    { colors[index, field] = byte.Parse(split[field]); }
                    this.scales[colors[index, 3]] = new RgbData(colors[index, 0], colors[index, 1], colors[index, 2]);
                }

                int stop, lowId, highId;
                // The segments are stops 0-1, 1-2 and 2-3. A segment whose two stops share a row
                // is skipped; otherwise rows lowId+1 to highId-1 are filled.
                for (stop = 0; stop < 3; stop++)
                {
                    lowId = colors[stop, 3];
                    highId = colors[stop + 1, 3];
                    if ((highId - lowId) != 0)
                    {
                        var rs = new Stack<byte>(highId - lowId);
                        var gs = new Stack<byte>(highId - lowId);
                        var bs = new Stack<byte>(highId - lowId);
                        byte lowerColor;
                        float addPerRow;
                        int channel, intAdd;
                        float floatAdd;
                        for (channel = 0; channel < 3; channel++)
                        {
                            lowerColor = colors[stop, channel];
                            // The per-row change is a float so that fractional steps accumulate.
                            // For red going from 0 to 255 over 16 rows it is 15.9375, so row
                            // lowId+1 gets 15 and row lowId+8 gets 127 once the byte cast
                            // truncates.
                            addPerRow = (float)(colors[stop + 1, channel] - colors[stop, channel]) / (highId - lowId);
                            intAdd = 0;
                            for (index = (byte)(lowId + 1); index < highId; index++)
                            {
                                intAdd++;
                                floatAdd = (lowerColor + intAdd * addPerRow);
                                switch (channel)
                                {
                                    case 0: rs.Push((byte)floatAdd); break;
                                    case 1: gs.Push((byte)floatAdd); break;
                                    case 2: bs.Push((byte)floatAdd); break;
                                }
                            }
                        }
                        // The stacks pop in reverse, so the last value pushed, the row just below
                        // highId, is written first while highId counts down. All three stacks got
                        // the same number of pushes, so they stay in step.
                        while (rs.Count != 0)
                        { this.scales[--highId] = new RgbData(rs.Pop(), gs.Pop(), bs.Pop()); }
                        // Rows below stop 0 take stop 0's color and rows above stop 3 take stop
                        // 3's color. These fills sit inside the segment loop, so they run only
                        // when some segment has distinct rows, and they repeat with the same
                        // result for each such segment.
                        if (colors[0, 3] > 0)
                        {
                            for (index = 0; index < colors[0, 3]; index++)
                            { this.scales[index] = new RgbData(colors[0, 0], colors[0, 1], colors[0, 2]); }
                        }
                        if (colors[3, 3] < 64)
                        {
                            for (index = 64; index > colors[3, 3]; index--)
                            { this.scales[index] = new RgbData(colors[3, 0], colors[3, 1], colors[3, 2]); }
                        }
                    }
                }
            }

            public override string ToString()
            {
                // Falls back to the type name when no Name was set.
                return this.Name ?? base.ToString();
            }
        }
    }
}
