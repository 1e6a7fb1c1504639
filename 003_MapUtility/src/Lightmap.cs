/*
 * Loads a grid of compressed map blocks from a lightmap table file, renders rectangular regions of
 * it into images, and writes the grid back. The constructor reads an offset table, with 3- or
 * 4-byte entries depending on Settings, and cuts the file into MapBlock instances. Rendering
 * methods decompress each block only when it is needed, walk its leaf quadtree to paint pixels,
 * and call DiscardData once that block has been drawn. Write rebuilds the offset table from each
 * block's StreamLength and then appends the blocks. A separate tile layer is filled by
 * LoadTileData from index.tbl and tiles.bmp, and the tile drawing methods show nothing until it
 * has run.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CoreLib;
using CoreLib.Graphics;
using CoreLib.Io;

namespace MapUtility
{
    public class Lightmap : IEquatable<Lightmap>
    {
        /// <summary>
        /// Number of tile columns in tiles.bmp, used to split an index.tbl value into a tile column
        /// and row; for example, 513 gives column 1, row 2.
        /// </summary>
        private const int BlocksInRow = 256;

        /// <summary>
        /// Grid size in blocks, not pixels.
        /// </summary>
        public int Width;
        public int Height;

        /// <summary>
        /// File read by the loading constructor and overwritten by Write.
        /// </summary>
        private string path;

        /// <summary>
        /// Row-major: the block at (x, y) is at index y * Width + x, the same layout the indexer
        /// and every direct Blocks lookup use.
        /// </summary>
        private MapBlock[] Blocks;
        /// <summary>
        /// Indexed [x, y]; the point (0, 0) marks a block that has no tile.
        /// </summary>
        private Point[,] tiles;
        private ImageData<GrayscaleData> tilesPic;
        private ColorPalette palette;

        public int NumBlocks { get { return Height * Width; } }
        /// <summary>
        /// One entry more than there are blocks, because the table stores each block's start plus
        /// the end of the last block; block i is offsets[i + 1] - offsets[i] bytes long.
        /// </summary>
        public int NumOffsets { get { return NumBlocks + 1; } }
        public LightmapOption options { get; private set; }

        public MapBlock this[int x, int y]
        {
            get { return Blocks[(y * Width) + x]; }
            set { Blocks[(y * Width) + x] = value; }
        }

        /// <summary>
        /// Any option other than the first three falls through to the LightMap4 size and file name.
        /// FileMode.Open throws if the chosen file does not exist.
        /// </summary>
        public Lightmap(LightmapOption lightmap, string folder)
        {
            options = lightmap;
            switch (lightmap)
            {
                case LightmapOption.LightMap1:
                    Width = Settings.Lm1Width;
                    Height = Settings.Lm1Height;
                    path = folder + "/lightmap1.tbl";
                    break;
                case LightmapOption.LightMap2:
                    Width = Settings.Lm2Width;
                    Height = Settings.Lm2Height;
                    path = folder + "/lightmap2.tbl";
                    break;
                case LightmapOption.LightMap3:
                    Width = Settings.Lm3Width;
                    Height = Settings.Lm3Height;
                    path = folder + "/lightmap3.tbl";
                    break;
                default:
                    Width = Settings.Lm4Width;
                    Height = Settings.Lm4Height;
                    path = folder + "/lightmap4.tbl";
                    break;
            }

            Blocks = new MapBlock[NumBlocks];

            using (var br = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read)))
            {

                int[] offsets;
                int numBytesPerOffset;
                if (Settings.LmOffsetsAreFourBytes)
                {
                    offsets = Read4ByteOffsets(br);
                    numBytesPerOffset = 4;
                }
                else
                {
                    offsets = Read3ByteOffsets(br);
                    numBytesPerOffset = 3;
                }

                // Stored offsets are relative to the end of the table, and a 3-byte table is
                // padded to an even length. For example, 12 blocks give 13 offsets × 3 = 39 bytes,
                // which rounds up to 40.
                int bytesTilOffsetEnd = NumOffsets * numBytesPerOffset;
                if (!Settings.LmOffsetsAreFourBytes)
                {
                    while (bytesTilOffsetEnd % 2 != 0)
                        bytesTilOffsetEnd++;
                }

                //Load all blocks
                for (int y = 0; y < Height; y++)
                    for (int x = 0; x < Width; x++)
                    {
                        int index = y * Width + x;
                        int len = offsets[index + 1] - offsets[index];
                        // Converts the relative offset into an absolute file position before
                        // reading the block's bytes.
                        br.BaseStream.Position = offsets[index] + bytesTilOffsetEnd;
                        // Each block gets its grid coordinates, a reference to this lightmap and
                        // its raw compressed bytes; decoding is left to EnsureDecompressed.
                        Blocks[index] = new MapBlock((ushort)x, (ushort)y, this, br.ReadBytes(len));
                    }
            }
        }
        /// <summary>
        /// Reads NumOffsets little-endian 32-bit values, as BinaryReader always does, and leaves
        /// the stream just past the table.
        /// </summary>
        private int[] Read4ByteOffsets(BinaryReader br)
        {
            var offsets = new int[NumOffsets];
            for (int i = 0; i < NumOffsets; i++)
                offsets[i] = br.ReadInt32();
            br.BaseStream.Position = NumOffsets * 4;
            return offsets;
        }
        /// <summary>
        /// Reads four bytes, keeps the low three and steps back one byte, so the next read starts
        /// at the next 3-byte entry. The final read therefore needs at least one byte after the
        /// table. For example, the bytes 10 20 30 40 read as 0x40302010, which masks to 0x302010.
        /// </summary>
        private int[] Read3ByteOffsets(BinaryReader br)
        {
            var offsets = new int[NumOffsets];
            for (int i = 0; i < NumOffsets; i++)
            {
                offsets[i] = br.ReadInt32() & 0xFFFFFF;
                br.BaseStream.Position--;
            }
            br.BaseStream.Position = NumOffsets * 3;
            return offsets;
        }

        /// <summary>
        /// Builds an empty grid whose blocks are all null until the caller fills them through the
        /// indexer. options keeps its default value, LightMap1.
        /// </summary>
        public Lightmap(int width, int height, string path)
        {
            Width = width;
            Height = height;
            this.path = path;
            Blocks = new MapBlock[NumBlocks];
        }

        /// <summary>
        /// One scale shared by every instance. It must be set before ColorIndexColor or DrawLeaf
        /// runs, because both index it by gray level.
        /// </summary>
        public static Colorscales.Color Scales { get; set; }

        public ImageData<T> GetColoring<T>(int x, int y, int captureWidth, int captureHeight, Func<Leaf, T> colorer) where T : struct, IColorData
        {
            return GetColoring(x, y, captureWidth, captureHeight, colorer, true);
        }

        /// <summary>
        /// x, y and the capture size are in blocks. The capture is clipped to the grid; for
        /// example, with Width 10, x 8 and captureWidth 5 it becomes 2. Returns null if nothing
        /// remains after clipping. The canvas is sized in pixels.
        /// </summary>
        public ImageData<T> GetColoring<T>(int x, int y, int captureWidth, int captureHeight, Func<Leaf, T> colorer, bool discardData) where T : struct, IColorData
        {
            if (x + captureWidth > Width) captureWidth = Width - x;
            if (y + captureHeight > Height) captureHeight = Height - y;
            if (captureWidth <= 0 || captureHeight <= 0) return null;

            var canvas = new ImageData<T>(captureWidth * Global.BlockWidth, captureHeight * Global.BlockHeight);

            for (int i = 0; i < captureWidth; i++)
            {
                for (int j = 0; j < captureHeight; j++)
                {
                    int x_i = (x + i);
                    int y_j = (y + j);
                    // The leaf tree can be read only after decompression, so this has to come
                    // before drawing.
                    Blocks[y_j * Width + x_i].EnsureDecompressed();

                    DrawGenericLeafData(i * Global.BlockWidth, j * Global.BlockHeight, Blocks[y_j * Width + x_i], colorer, canvas);

                    // Passing false keeps the blocks decoded, so a caller that draws the same area
                    // again avoids decoding them a second time.
                    if (discardData)
                        Blocks[y_j * Width + x_i].DiscardData();
                }
            }

            return canvas;
        }

        /// <summary>
        /// Recursive quadtree walk. Shift is the leaf's side length in pixels, and each child sits
        /// at an offset of half that side. By this code, Children[0] is bottom-right, [1]
        /// bottom-left, [2] top-right and [3] top-left.
        /// </summary>
        private void DrawGenericLeafData<T>(int x, int y, Leaf l, Func<Leaf, T> colorer, ImageData<T> canvas) where T : struct, IColorData
        {
            if (l.HasChildren)
            {
                for (int i = 0; i < 4; i++)
                {
                    var childpos = new Point(x + ((i == 2 || i == 0) ? l.Shift >> 1 : 0), y + ((i == 1 || i == 0) ? l.Shift >> 1 : 0));
                    DrawGenericLeafData(childpos.X, childpos.Y, l.Children[i], colorer, canvas);
                }
            }
            else
            {
                // A leaf with no children paints its whole Shift × Shift square with the one color
                // the colorer returns.
                T color = colorer(l);
                canvas.FillRectangle(x, y, l.Shift, l.Shift, color);
            }
        }

        public void Draw<T>(Graphics g, Rectangle bounds, Func<Leaf, T> colorer) where T : struct, IColorData
        {
            Draw(g, bounds, colorer, 0, 0);
        }
        public void Draw<T>(Graphics g, Rectangle bounds, Func<Leaf, T> colorer, int xStart, int yStart) where T : struct, IColorData
        {
            // Turns the right and bottom pixel edges of bounds into an exclusive block limit, adds
            // one block of margin and the scroll offset, then clips to the grid.
            int rightX = bounds.Right / Global.BlockWidth + 1;
            int bottomY = bounds.Bottom / Global.BlockHeight + 1;

            rightX += xStart; bottomY += yStart;

            if (rightX > Width) rightX = Width;
            if (bottomY > Height) bottomY = Height;

            Draw(g, bounds, colorer, xStart, yStart, rightX, bottomY);
        }
        public void Draw<T>(Graphics g, Rectangle bounds, Func<Leaf, T> colorer, int xStart, int yStart, int xMax, int yMax) where T : struct, IColorData
        {
            // Widens the visible block range by one block on every side so partly visible blocks
            // are drawn, then clamps it to the grid. For example, with a block width of 32,
            // bounds.Left 100 gives 100 / 32 - 1 = 2.
            int xi = (bounds.Left / Global.BlockWidth) - 1;
            int xc = bounds.Right / Global.BlockWidth + 1;
            int yi = bounds.Top / Global.BlockHeight - 1;
            int yc = bounds.Bottom / Global.BlockHeight + 1;
            xi += xStart; xc += xStart;
            yi += yStart; yc += yStart;
            if (xi < 0) xi = 0;
            if (xc > Width) xc = Width;
            if (yi < 0) yi = 0;
            if (yc > Height) yc = Height;
            // xMax and yMax can only narrow the loop; the canvas still covers xi to xc and yi to
            // yc.
            if (xMax > xc) xMax = xc;
            if (yMax > yc) yMax = yc;

            var canvas = new ImageData<T>(Global.BlockWidth * (xc - xi), Global.BlockHeight * (yc - yi));

            //Draw all blocks onto canvas
            for (int j = yi; j < yMax; j++)
            {
                for (int i = xi; i < xMax; i++)
                {
                    // Decompresses, draws and discards one block at a time, so only one block is
                    // decoded at any moment.
                    this[i, j].EnsureDecompressed();

                    DrawGenericLeafData((i - xi) * Global.BlockWidth, (j - yi) * Global.BlockHeight, this[i, j], colorer, canvas);

                    this[i, j].DiscardData();
                }
            }

            //Draw canvas
            g.DrawImageUnscaled((Bitmap)canvas.InternalBitmap, (xi - xStart) * Global.BlockWidth, (yi - yStart) * Global.BlockHeight);
        }

        /// <summary>
        /// First scans the region for any leaf owned by a border id. If none is found, the scanned
        /// blocks are discarded and null is returned. Otherwise it colors borders blue when the
        /// owner is type one, red when it is not, and everything else with zero alpha.
        /// </summary>
        public ImageData<ArgbData> GetBorderLayer(int x, int y, int width, int height)
        {
            if (x + width > Width) width = Width - x;
            if (y + height > Height) height = Height - y;
            if (width <= 0 || height <= 0) return null;

            //Check if there is any border to draw to begin with
            bool noBorder = true;
            for (int i = x; i < x + width; i++)
            {
                for (int j = y; j < y + height; j++)
                {
                    Blocks[j * Width + i].EnsureDecompressed();
                    // ForAllProvinceIds fails the "not a border" predicate as soon as one border
                    // id exists.
                    if (!Blocks[j * Width + i].ForAllProvinceIds(id => !id.IsBorder))
                    {
                        noBorder = false;
                        // This break leaves only the inner loop; the check just below also stops
                        // the outer one.
                        break;
                    }
                }
                if (!noBorder)
                    break;
            }

            // Blocks decoded during the scan are released here, because this path never reaches
            // GetColoring.
            if (noBorder)
            {
                for (int i = x; i < x + width; i++)
                {
                    for (int j = y; j < y + height; j++)
                    {
                        Blocks[j * Width + i].DiscardData();
                    }
                }
                return null;
            }

            // GetColoring uses its discardData = true overload, so it releases the blocks it
            // draws.
            return GetColoring(x, y, width, height, l =>
            {
                PixelOwnership id = l.OwnerId;
                if (!id.IsBorder)
                    return new ArgbData(0, 255, 255, 255);
                return l.OwnerId.IsTypeOne ? (ArgbData)RgbData.Blue : (ArgbData)RgbData.Red;
            });
        }

        /// <summary>
        /// Shifts the grayscale value right by two before looking it up in Scales; for example,
        /// gray 200 maps to entry 50.
        /// </summary>
        public static RgbData ColorIndexColor(Leaf l)
        {
            return (RgbData)Scales[(int)ColorBySimpleGrayscale(l) >> 2];
        }
        public static RgbData ColorByProvinceId(Leaf l)
        {
            return Global.IdToColor[l.OwnerId.OwnerId];
        }
        /// <summary>
        /// Level-0 leaves and leaves with no right, bottom or bottom-right neighbor return their
        /// deep color unchanged. Any other leaf returns its deep color only if all four corners
        /// share one GrayscaleColor, and black otherwise.
        /// </summary>
        public static GrayscaleData ColorBySimpleGrayscale(Leaf l)
        {
            if (l.Level == 0)
                return (GrayscaleData)l.DeepGrayscaleColor;

            Leaf right = l.RightNeighbor;
            Leaf bottom = l.BottomNeighbor;
            Leaf bottomRight = l.BottomRightNeighbor;

            if (right == null || bottom == null || bottomRight == null)
                return (GrayscaleData)l.DeepGrayscaleColor;

            if (right.GrayscaleColor == bottom.GrayscaleColor && bottom.GrayscaleColor == bottomRight.GrayscaleColor && bottomRight.GrayscaleColor == l.GrayscaleColor)
                return (GrayscaleData)l.DeepGrayscaleColor;

            return new GrayscaleData(0);
        }


        /// <summary>
        /// Paints a leaf by bilinear interpolation. The four corner values are this leaf's deep
        /// gray and the deep gray of its right, bottom and bottom-right neighbors, so those
        /// neighbor blocks have to be decoded first. Level-0 leaves write one pixel using the
        /// unshifted GrayscaleColor, and leaves at the edge with a missing neighbor are filled
        /// flat.
        /// </summary>
        private static void DrawLeaf(int x, int y, Leaf l, ImageData<RgbData> canvas)
        {
            if (l.HasChildren)
            {
                int newShift = l.Shift >> 1;
                DrawLeaf(x, y, l.TopLeftChild, canvas);
                DrawLeaf(x + newShift, y, l.TopRightChild, canvas);
                DrawLeaf(x, y + newShift, l.BottomLeftChild, canvas);
                DrawLeaf(x + newShift, y + newShift, l.BottomRightChild, canvas);
            }
            else
            {
                if (l.Level == 0)
                {
                    canvas[x, y] = Scales[l.GrayscaleColor];
                    return;
                }

                Leaf bottomRight = l.BottomRightNeighbor;
                Leaf bottom = l.BottomNeighbor;
                Leaf right = l.RightNeighbor;

                if (bottomRight == null || bottom == null || right == null)
                {
                    canvas.FillRectangle(x, y, l.Shift, l.Shift, Scales[l.GrayscaleColor]);
                    return;
                }
                var lefttop = l.DeepGrayscaleColor;
                var righttop = right.DeepGrayscaleColor;
                var leftbottom = bottom.DeepGrayscaleColor;
                var rightbottom = bottomRight.DeepGrayscaleColor;
                // When all four corners are equal, the interpolation would be flat, so the square
                // is filled in one call.
                if (lefttop == righttop && righttop == leftbottom && rightbottom == leftbottom)
                {
                    canvas.FillRectangle(x, y, l.Shift, l.Shift, Scales[lefttop >> 2]);
                    return;
                }

                // Row 0 holds the left edge and row 1 the right edge, with one value for each of
                // the Shift + 1 pixel rows from top to bottom.
                byte[,] borders = new byte[2, l.Shift + 1];
                borders[0, 0] = lefttop;
                borders[0, l.Shift] = leftbottom;
                borders[1, l.Shift] = rightbottom;
                borders[1, 0] = righttop;
                int leftDist = leftbottom - lefttop;
                int rightDist = rightbottom - righttop;
                for (int i = 1; i < l.Shift; i++)
                {
                    // Adds 0.5 and truncates through the byte cast. For example, top 100, bottom
                    // 140 and Shift 4 give 100 + 40.5 / 4 = 110.125, which becomes 110 at i = 1.
                    borders[0, i] = (byte)(lefttop + (leftDist * i + 0.5) / l.Shift);
                    borders[1, i] = (byte)(righttop + (rightDist * i + 0.5) / l.Shift);
                }
                for (int i = 0; i < l.Shift; i++)
                {
                    // d is the horizontal change across pixel row i. Each pixel is interpolated
                    // from the left edge value and then shifted right by two to pick a scale
                    // entry.
                    int d = borders[1, i] - borders[0, i];
                    for (int j = 0; j < l.Shift; j++)
                    {
                        byte left = borders[0, i];
                        canvas[x + j, y + i] = Scales[(byte)(left + (d * j + 0.5) / l.Shift) >> 2];
                    }
                }
            }
        }

        /// <summary>
        /// Coordinates are in blocks, and clipping matches GetColoring. For each block it also
        /// decodes the right, bottom and bottom-right neighbors, because DrawLeaf reads neighbor
        /// leaves.
        /// </summary>
        public ImageData<RgbData> GetTrueColoredGrayscaleLayer(int x, int y, int captureWidth, int captureHeight)
        {
            if (x + captureWidth > Width) captureWidth = Width - x;
            if (y + captureHeight > Height) captureHeight = Height - y;
            if (captureWidth <= 0 || captureHeight <= 0) return null;

            var canvas = new ImageData<RgbData>(captureWidth * Global.BlockWidth, captureHeight * Global.BlockHeight);

            for (int x_i = 0; x_i < captureWidth; x_i++)
            {
                for (int y_j = 0; y_j < captureHeight; y_j++)
                {
                    int X = x + x_i;
                    int Y = y + y_j;
                    Blocks[Y * Width + X].EnsureDecompressed();

                    // The right neighbor wraps around to column 0 on the last column; for example,
                    // with Width 10, X 9 gives rightX 0.
                    int rightX = X < Width - 1 ? X + 1 : 0;

                    Blocks[Y * Width + rightX].EnsureDecompressed();

                    // The bottom row has no blocks below it, so DrawLeaf's null-neighbor branch
                    // handles those leaves.
                    if (Y + 1 < Height)
                    {
                        Blocks[(Y + 1) * Width + X].EnsureDecompressed();
                        Blocks[(Y + 1) * Width + rightX].EnsureDecompressed();
                    }

                    DrawLeaf(x_i * Global.BlockWidth, y_j * Global.BlockHeight, Blocks[Y * Width + X], canvas);

                    // Neighbors are released after each block, so each one is decoded again when
                    // its own turn or another block's turn comes.
                    Blocks[Y * Width + rightX].DiscardData();
                    if (Y + 1 < Height)
                    {
                        Blocks[(Y + 1) * Width + X].DiscardData();
                        Blocks[(Y + 1) * Width + rightX].DiscardData();
                    }
                    Blocks[Y * Width + X].DiscardData();
                }
            }
            return canvas;
        }

        public void DrawTrueColoredGrayscaleLayer(Graphics g, Rectangle bounds)
        {
            DrawTrueColoredGrayscaleLayer(g, bounds, 0, 0);
        }

        public void DrawTrueColoredGrayscaleLayer(Graphics g, Rectangle bounds, int xStart, int yStart)
        {
            // Same limit calculation as Draw: one block of margin, shifted by the scroll offset,
            // then clipped to the grid.
            int xMax = bounds.Right / Global.BlockWidth + 1;
            int yMax = bounds.Bottom / Global.BlockHeight + 1;
            xMax += xStart; yMax += yStart;

            if (xMax > Width) xMax = Width;
            if (yMax > Height) yMax = Height;

            DrawTrueColoredGrayscaleLayer(g, bounds, xStart, yStart, xMax, yMax);
        }

        public void DrawTrueColoredGrayscaleLayer(Graphics g, Rectangle bounds, int xStart, int yStart, int xMax, int yMax)
        {
            // Same margin and clamping as Draw, but the loops run column by column and each block
            // also decodes its three neighbors.
            int xi = (bounds.Left / Global.BlockWidth) - 1;
            int xc = bounds.Right / Global.BlockWidth + 1;
            int yi = bounds.Top / Global.BlockHeight - 1;
            int yc = bounds.Bottom / Global.BlockHeight + 1;

            xi += xStart;
            xc += xStart;
            yi += yStart;
            yc += yStart;

            if (xi < 0) xi = 0;
            if (xc > Width) xc = Width;
            if (yi < 0) yi = 0;
            if (yc > Height) yc = Height;

            if (xMax > xc) xMax = xc;
            if (yMax > yc) yMax = yc;

            var canvas = new ImageData<RgbData>(Global.BlockWidth * (xc - xi), Global.BlockHeight * (yc - yi));

            //Draw all blocks onto canvas
            for (int x = xi; x < xMax; x++)
            {
                for (int y = yi; y < yMax; y++)
                {
                    this[x, y].EnsureDecompressed();

                    int rightX = x < Width - 1 ? x + 1 : 0;

                    this[rightX, y].EnsureDecompressed();

                    if (y + 1 < Height)
                    {
                        this[x, y + 1].EnsureDecompressed();
                        this[rightX, y + 1].EnsureDecompressed();
                    }

                    //Draw to canvas
                    DrawLeaf((x - xi) * Global.BlockWidth, (y - yi) * Global.BlockHeight, this[x, y], canvas);

                    this[rightX, y].DiscardData();
                    if (y + 1 < Height)
                    {
                        this[x, y + 1].DiscardData();
                        this[rightX, y + 1].DiscardData();
                    }
                    this[x, y].DiscardData();
                }
            }

            //Draw canvas
            g.DrawImageUnscaled((Bitmap)canvas.InternalBitmap, (xi - xStart) * Global.BlockWidth, (yi - yStart) * Global.BlockHeight);
        }

        //Compares this lightmap to another, block by decoded block
        public bool Equals(Lightmap other)
        {
            // The size checks guarantee both Blocks arrays have the same length before the loop
            // indexes other.Blocks. Each pair is decoded, compared and released, and the loop
            // stops at the first mismatch.
            if (Width != other.Width) return false;
            if (Height != other.Height) return false;
            for (int i = 0; i < Blocks.Length; i++)
            {
                Blocks[i].EnsureDecompressed();
                other.Blocks[i].EnsureDecompressed();
                bool same = Blocks[i].Equals(other.Blocks[i]);
                Blocks[i].DiscardData();
                other.Blocks[i].DiscardData();
                if (!same) return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the offset table, then the blocks in the same row-major order, so each offset
        /// matches its block's position. The offsets assume each block writes exactly StreamLength
        /// bytes.
        /// </summary>
        public void Write()
        {
            using (var outStream = new BinaryStream(path))
            {
                if (Settings.LmOffsetsAreFourBytes)
                    Write4ByteOffsets(outStream);
                else
                    Write3ByteOffsets(outStream);


                foreach (MapBlock block in Blocks)
                    outStream.Write(block);
            }
        }
        /// <summary>
        /// Writes a leading 0 and then a running total, NumOffsets entries in all. For example,
        /// block lengths 5 and 8 give 0, 5, 13.
        /// </summary>
        private void Write4ByteOffsets(BinaryStream outStream)
        {
            outStream.WriteInt32(0);
            int lastLength = 0;
            foreach (MapBlock block in Blocks)
            {
                lastLength = lastLength + block.StreamLength;
                outStream.WriteInt32(lastLength);
            }
        }
        /// <summary>
        /// Each total is written low byte first, the format Read3ByteOffsets masks back out; bits
        /// above 24 are dropped. The padding to an even position matches the rounding of
        /// bytesTilOffsetEnd when the file is loaded.
        /// </summary>
        private void Write3ByteOffsets(BinaryStream outStream)
        {
            outStream.WriteBytes(new byte[3]);
            int lastLength = 0;
            foreach (MapBlock block in Blocks)
            {
                lastLength = lastLength + block.StreamLength;
                outStream.WriteByte((byte)((lastLength) & 0xFF));
                outStream.WriteByte((byte)((lastLength >> 8) & 0xFF));
                outStream.WriteByte((byte)((lastLength >> 16) & 0xFF));
            }
            while (outStream.Position % 2 != 0)
                outStream.WriteByte();
        }

        /// <summary>
        /// Runs its body only once, guarded by tiles being non-null. tiles is allocated before the
        /// file checks, so if either file is missing, every entry stays (0, 0), tilesPic stays null
        /// and all tile drawing yields nothing. Files are read from Global.RootPath, not from this
        /// lightmap's folder.
        /// </summary>
        public void LoadTileData()
        {
            if (tiles != null) return;
            tiles = new Point[Width, Height];
            if (!CoreLib.Io.File.Exists(Global.RootPath + "/index.tbl")) return;
            if (!CoreLib.Io.File.Exists(Global.RootPath + "/tiles.bmp")) return;
            Bitmap image = (Bitmap)Image.FromFile(Global.RootPath + "/tiles.bmp");
            palette = image.Palette;
            tilesPic = ImageData<GrayscaleData>.ToData(image);
            image.Dispose();
            image = null;

            // Makes palette index 0 fully transparent, so the zero fill on empty canvases and
            // untiled areas shows through.
            palette.Entries[0] = Color.FromArgb(0, 255, 255, 255);
            tilesPic.InternalBitmap.Data.Palette = palette;

            using (var indexStream = new BinaryStream(new FileStream(Global.RootPath + "/index.tbl", FileMode.Open, FileAccess.Read)))
            {
                // Column-major: the value for (x, y) is entry x * Height + y, two or four bytes
                // each depending on Settings.
                for (int x = 0; x < Width; x++)
                {
                    for (int y = 0; y < Height; y++)
                    {
                        int val;
                        if (Settings.IndexTblValuesAreFourBytes)
                            val = indexStream.ReadInt32();
                        else
                            val = indexStream.ReadUInt16();

                        // Zero means no tile, so the entry stays at the default (0, 0) that the
                        // draw methods skip.
                        if (val != 0)
                        {
                            int tilex = val % BlocksInRow;
                            int tiley = val / BlocksInRow;
                            tiles[x, y] = new Point(tilex, tiley);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Block coordinates in, pixel canvas out. Before LoadTileData has loaded the images, the
        /// result is an all-zero, transparent canvas.
        /// </summary>
        public ImageData<GrayscaleData> CreateTilesImage(int xBlock, int yBlock, int width, int height)
        {
            return CreateTilesImage(xBlock, yBlock, width, height, new ImageData<GrayscaleData>(width * Global.BlockWidth, height * Global.BlockHeight));
        }
        private ImageData<GrayscaleData> CreateTilesImage(int xBlock, int yBlock, int width, int height, ImageData<GrayscaleData> canvas)
        {
            // Clearing to index 0 makes every block without a tile transparent.
            canvas.FillRectangle(0, 0, canvas.Width, canvas.Height, new GrayscaleData(0));
            if (ReferenceEquals(tilesPic, null)) return canvas;

            canvas.InternalBitmap.Data.Palette = palette;

            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                {
                    Point p = tiles[xBlock + x, yBlock + y];
                    if (p.X == 0 && p.Y == 0) continue;

                    ImageData<GrayscaleData>.Copy(tilesPic, p.X * Global.BlockWidth, p.Y * Global.BlockHeight,
                        canvas, x * Global.BlockWidth, y * Global.BlockHeight,
                        Global.BlockWidth, Global.BlockHeight);
                }

            return canvas;
        }

        public void DrawTilesImage(Graphics g, Rectangle bounds)
        {
            DrawTilesImage(g, bounds, 0, 0);
        }

        /// <summary>
        /// The outer variable x walks block rows and y walks block columns, so tiles[y, x] is the
        /// tile at column y, row x. Each tile is copied into its own small image and drawn at a
        /// position relative to the scroll offset.
        /// </summary>
        public void DrawTilesImage(Graphics g, Rectangle bounds, int xStart, int yStart)
        {
            // Returns before LoadTileData has run. After a load with missing files, every entry is
            // (0, 0), so tilesPic is never read.
            if (tiles == null) return;
            int xi = (bounds.Left / Global.BlockWidth) - 1;
            int xc = bounds.Right / Global.BlockWidth + 1;
            int yi = bounds.Top / Global.BlockHeight - 1;
            int yc = bounds.Bottom / Global.BlockHeight + 1;

            xi += xStart; xc += xStart; yi += yStart; yc += yStart;

            if (xi < 0) xi = 0;
            if (xc > Width) xc = Width;
            if (yi < 0) yi = 0;
            if (yc > Height) yc = Height;

            for (int x = yi; x < yc; x++)
                for (int y = xi; y < xc; y++)
                {
                    if (tiles[y, x].X == 0 && tiles[y, x].Y == 0) continue;

                    var block = new ImageData<GrayscaleData>(Global.BlockWidth, Global.BlockHeight);
                    block.InternalBitmap.Data.Palette = palette;

                    ImageData<GrayscaleData>.Copy(tilesPic, tiles[y, x].X * Global.BlockWidth, tiles[y, x].Y * Global.BlockHeight,
                        block, 0, 0,
                        Global.BlockWidth, Global.BlockHeight);

                    g.DrawImageUnscaled((Bitmap)block.InternalBitmap, (y - xStart) * Global.BlockWidth, (x - yStart) * Global.BlockHeight, Global.BlockWidth, Global.BlockHeight);
                }
        }

        /// <summary>
        /// Static and shared by every Lightmap instance.
        /// </summary>
        public static Colorscales Colorscales = new Colorscales();
    }

    /// <summary>
    /// Selects which lightmap file and dimensions the loading constructor uses; unknown values
    /// behave like LightMap4.
    /// </summary>
    public enum LightmapOption
    {
        LightMap1,
        LightMap2,
        LightMap3,
        LightMap4
    }
}
