/*
 * Builds 65-step colour gradients (indices 0 to 64) from four control points each, and loads the
 * named set of them from colorscales.csv. Each Color stores one gradient: control points are
 * placed at their indices, the gaps between them are filled by linear interpolation, and the ends
 * are padded with the first and last control colour. Colorscales reads 26 such entries at a fixed
 * six-line stride, gives each a display name, and adds a built-in white-to-black Plain scale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MapUtility.Properties;
using CoreLib;
using CoreLib.Io;
using CoreLib.Graphics;
using System.IO;

namespace MapUtility {
    public enum LookupMethod {
        Color,
        Id
    }

    public class Colorscales {
        public class Color {
            private List<RgbData> scales;

            /// <summary>
            /// Each argument is "r;g;b;index". Indices must not decrease from line to line and must
            /// lie in 0 to 64: a decreasing pair gives a negative Stack capacity, which throws, and
            /// an index over 64 is outside the list.
            /// </summary>
            public Color(string line1, string line2, string line3, string line4) {
                scales = new List<RgbData>(65);
                for (int i = 0; i < 65; i++) scales.Add(new RgbData());

                // Since I store pieces of the gradient in pieces depending on their intensity there is some ugly code here
                // like a lot of members in an array,2x2 for loops, and lots of working with the raw properties here to
                // take advantage of the 'fill buffer' trick.

                byte[,] colors = new byte[4, 4];
                for (byte line = 0; line < 4; line++) {
                    string lineContents;
                    switch (line) {
                        case 0: lineContents = line1; break;
                        case 1: lineContents = line2; break;
                        case 2: lineContents = line3; break;
                        case 3: lineContents = line4; break;
                        default: throw new Exception();
                    }
                    string[] values = lineContents.Split(';');

                    for (byte i = 0; i < 4; i++) {
                        colors[line, i] = Byte.Parse(values[i]);
                    }
                    // The control colour is written directly at its own index; the interpolation
                    // below fills only the slots strictly between two controls.
                    scales[colors[line, 3]] = new RgbData(colors[line, 0], colors[line, 1], colors[line, 2]);
                }

                for (int i = 0; i < 3; i++) {
                    int start = colors[i, 3];
                    int end = colors[i + 1, 3];
                    // Equal indices leave no gap. This continue also skips the end padding for
                    // that pass, which runs again on any later pass.
                    if (end - start == 0) continue;

                    Stack<byte> colorR = new Stack<byte>(end-start);
                    Stack<byte> colorG = new Stack<byte>(end - start);
                    Stack<byte> colorB = new Stack<byte>(end - start);
                    for (int v = 0; v < 3; v++) {
                        byte oldval = colors[i, v];
                        // Per-step change for this channel. For example, red 0 at index 0 and red
                        // 100 at index 4 give diff 25 and the values 25, 50, 75 for indices 1 to
                        // 3; the byte cast truncates fractions.
                        float diff = (float)(colors[i + 1, v] - colors[i, v]) / (end - start);
                        int c = 0;
                        for (int j = start + 1; j < end; j++) {
                            c++;
                            float newval = oldval + (c * diff);
                            switch (v) {
                                case 0: colorR.Push((byte)newval); break;
                                case 1: colorG.Push((byte)newval); break;
                                case 2: colorB.Push((byte)newval); break;
                                default: break;
                            }
                        }
                    }


                    // Values were pushed in rising index order, so popping while counting end down
                    // puts each back at its own index: 75 goes to 3, 50 to 2, 25 to 1.
                    while (colorR.Count != 0) {
                        scales[--end] = new RgbData(colorR.Pop(), colorG.Pop(), colorB.Pop());
                    }
                    // Indices below the first control take its colour, and those above the last
                    // control, up to 64, take the last colour.
                    if (colors[0, 3] > 0) {
                        for (int j = 0; j < colors[0, 3]; j++) {
                            scales[j] = new RgbData(colors[0, 0], colors[0, 1], colors[0, 2]);
                        }
                    }
                    if (colors[3, 3] < 64) {
                        for (int j = 64; j > colors[3, 3]; j--) {
                            scales[j] = new RgbData(colors[3, 0], colors[3, 1], colors[3, 2]);
                        }
                    }
                }
            }

            /// <summary>
            /// Valid ids are 0 to 64.
            /// </summary>
            public RgbData this[int id] { get { return scales[id]; } }
            public string Name { get; set; }

            public override string ToString() {
                // The display name when one is set, so list controls that show items as text
                // display it.
                return Name ?? base.ToString();
            }
        }
        public Colorscales() {
            string[] lines;
            // A missing file leaves every scale property null, Plain included, because the method
            // returns before any are assigned.
            try { lines = System.IO.File.ReadAllLines(Global.RootPath + "\\colorscales.csv"); }
            catch (FileNotFoundException) { return; }
            for (int i = 0; i < 26; i++) {
                int index = 2 + (i * 6);
                Color color = new Color(lines[index], lines[index + 1], lines[index + 2], lines[index + 3]);
                switch (i) {
                    case 0: Black = color; break;
                    case 1: Green = color; break;
                    case 2: Orange = color; break;
                    case 3: LightBlue = color; break;
                    case 4: LightGray = color; break;
                    case 5: LightBrown = color; break;
                    case 6: DarkYellow = color; break;
                    case 7: Yellow = color; break;
                    case 8: DarkGray = color; break;
                    case 9: LightYellow = color; break;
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
            // White at index 0 fading to black at 64. Only the last pair of controls has a gap, so
            // index 32 gets 255 - 32 * 255/64 = 127.5, which truncates to 127.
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
    }
}
