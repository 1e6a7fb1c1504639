using System.Collections;
using CoreLib.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using CoreLib;
using CoreLib.Io;
namespace MapUtility
{
    /// <summary>
    /// Represents one piece of the lightmap quilt
    /// </summary>
    public sealed class MapBlock : Leaf, IStreamable
    {
        /// <summary>
        /// X position in the grid
        /// </summary>
        public ushort X { get; private set; }

        /// <summary>
        /// Y position in the grid
        /// </summary>
        public ushort Y { get; private set; }

        private byte[] rawData;

        private List<PixelOwnership> provinceIds;

        private List<Leaf> drawnLeaves;

        /// <summary>
        /// Reference to the whole lightmap
        /// </summary>
        public Lightmap WholeMap { get; set; }

        private bool decompressed;

        public MapBlock(UInt16 x, UInt16 y, Lightmap wholeGrid, byte[] rawData) : this(x, y, wholeGrid)
        {
            this.rawData = rawData;
        }

        public MapBlock(UInt16 x, UInt16 y, Lightmap wholeGrid) : base(5, (UInt16)(x * Global.BlockWidth), (UInt16)(y * Global.BlockHeight))
        {
            WholeMap = wholeGrid;
            X = x;
            Y = y;
        }

        /// <summary>
        /// Decoding order is fixed by the byte layout: id list, quadtree bits, ownership bits, then
        /// packed colours, each section starting where the previous one ended.
        /// </summary>
        public void EnsureDecompressed()
        {
            if (decompressed)
                return;
            int Offset = 0;
            drawnLeaves = new List<Leaf>();
            // Set before decoding, so an exception part way through leaves the block marked as
            // decompressed with partial data.
            decompressed = true;
            if (Settings.IdsAreNewWay)
                GetProvinceIdsNewWay(ref Offset);
            else
                GetProvinceIdsOldWay(ref Offset);
            GetLeaves(ref Offset);
            GetLeafOwnership(ref Offset);
            GetColors(ref Offset);
        }

        private void GetProvinceIdsNewWay(ref int Offset)
        {
            provinceIds = new List<PixelOwnership>();
            UInt16 data;
            do
            {
                data = (ushort)(rawData[Offset] | (rawData[Offset + 1] << 8));
                // The top bit of each 16-bit little-endian word marks the last id in the list.
                var id = (ushort)(data & 32767); //0b_0111_1111_1111_1111);

                //below 3000 means this a province we can find in 00_province.bmp
                if (id < 3000)
                {
                    provinceIds.Add(new PixelOwnership(id));
                }
                else
                {
                    //id is currently just in memory but whatever
                    var isBorderOwned = (id & 1) != 0;
                    //base province is how many provinces down we look in the provinceIds to find the owning province (not just an index)
                    var baseProvince = (id >> 8) & 63; // 0b_0011_1111;
                    //the index into the "adjacency" map that we look up to find the actual province id
                    var arrayIdIndex = (id >> 1) & 63; // 0b_0011_1111;
                    //belonging province is the owner of this pixel, e.g. a border pixel between Fujian and Guangxi is owned by Guangxi
                    var belongingProvince = provinceIds[baseProvince - 4].OwnerId;
                    //add the id
                    provinceIds.Add(new PixelOwnership(belongingProvince, isBorderOwned, Global.AdjacentTable[belongingProvince, arrayIdIndex]));
                }
                Offset += 2;
            } while ((data >> 15) == 0);
        }

        private void GetProvinceIdsOldWay(ref int Offset)
        {
            provinceIds = new List<PixelOwnership>();
            UInt16 data;
            do
            {
                data = (ushort)(rawData[Offset] | (rawData[Offset + 1] << 8));
                var id = (ushort)(data & 32767); //0b_0111_1111_1111_1111);

                //below 1100 means this a province we can find in 00_province.bmp
                if (id < 1100)
                {
                    provinceIds.Add(new PixelOwnership(id));
                }
                else
                {
                    //id is currently just in memory but whatever
                    var isBorderOwned = (id & 1) != 0;
                    //base province is how many provinces down we look in the provinceIds to find the owning province (not just an index)
                    var baseProvince = (id >> 9) & 63; // 0b_0011_1111;
                    //the index into the "adjacency" map that we look up to find the actual province id
                    var arrayIdIndex = (id >> 1) & 15; // 0b_0000_1111;
                    //belonging province is the owner of this pixel, e.g. a border pixel between Fujian and Guangxi is owned by Guangxi
                    var belongingProvince = provinceIds[baseProvince - 4].OwnerId;
                    //add the id
                    provinceIds.Add(new PixelOwnership(belongingProvince, isBorderOwned, Global.AdjacentTable[belongingProvince, arrayIdIndex]));
                }
                Offset += 2;
            } while ((data >> 15) == 0);
        }

        private void GetLeaves(ref int Offset)
        {
            int bitIndex = 0;
            // BitArray reads each byte starting at its lowest bit, matching how WriteQuadTree
            // packs the flags.
            byte[] slice = new byte[rawData.Length - Offset];
            Array.Copy(rawData, Offset, slice, 0, rawData.Length - Offset);
            BitArray bits = new BitArray(slice);
            DoLeaf(this, ref bitIndex, bits, ref Offset);
        }

        private void DoLeaf(Leaf leaf, ref int bitIndex, BitArray bits, ref int Offset)
        {
            // Offset counts how many bytes the tree bits touch, so a partly used final byte still
            // ends the section.
            if (bitIndex % 8 == 0)
                Offset += 1;
            if (bits[bitIndex++])
            {
                // A set bit at level 1 means four single-pixel children follow with no bits of
                // their own.
                if (leaf.Level == 1)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        var newLeaf = new Leaf(leaf, i);
                        leaf.AddChild(newLeaf);
                        drawnLeaves.Add(newLeaf);
                    }
                    return;
                }
                else
                {
                    for (int i = 0; i < 4; i++)
                    {
                        var newLeaf = new Leaf(leaf, i);
                        leaf.AddChild(newLeaf);
                        DoLeaf(newLeaf, ref bitIndex, bits, ref Offset);
                    }
                    return;
                }
            }
            drawnLeaves.Add(leaf);
        }

        private void GetColors(ref int Offset)
        {
            // An unsplit block still carries one colour, for the root itself.
            int Count = (HasChildren ? drawnLeaves.Count : 1);
            GrayscaleData color = new GrayscaleData();
            for (int i = 0; i < Count; i++)
            {
                // Four 6-bit colours share three bytes: 0-5, 6-11, 12-17 and 18-23 bits of the
                // group.
                switch (i % 4)
                {
                    case 0:
                        color = (GrayscaleData)(rawData[Offset + 0] & 63);// 0b_0011_1111);
                        break;
                    case 1:
                        color = (GrayscaleData)((rawData[Offset] >> 6 | rawData[Offset + 1] << 2) & 63); // & 0b_0011_1111);
                        break;
                    case 2:
                        color = (GrayscaleData)((rawData[Offset + 1] >> 4 | rawData[Offset + 2] << 4) & 63); // & 0b_0011_1111);
                        break;
                    case 3:
                        color = (GrayscaleData)((rawData[Offset + 2] >> 2) & 63); // & 0b_0011_1111);
                        // A leaf count that is not a multiple of 4 leaves Offset at the start of
                        // the partial group, which is acceptable because colours are the last
                        // section.
                        Offset += 3;
                        break;
                    default:
                        break;
                }

                drawnLeaves[i].GrayscaleColor = (byte)color;
            }
        }

        private void GetLeafOwnership(ref int Offset)
        {
            // A single id needs no ownership bits, and every node shares that owner.
            if (provinceIds.Count == 1)
            {
                SetAllOwners(provinceIds[0]);
            }
            else if (provinceIds.Count == 2)
            {
                GetBitOwnership(1, ref Offset);
            }
            else if (provinceIds.Count <= 4)
            {
                GetBitOwnership(2, ref Offset);
            }
            else if (provinceIds.Count <= 16)
            {
                GetBitOwnership(4, ref Offset);
            }
            else
            {
                GetBitOwnership(8, ref Offset);
            }
        }

        /// <summary>
        /// Each leaf takes width bits, low bits first; widths 1, 2, 4 and 8 divide 8, so a value
        /// never crosses a byte.
        /// </summary>
        private void GetBitOwnership(int width, ref int Offset)
        {
            int readIndex = 0;
            for (int i = 0; i < drawnLeaves.Count; i++)
            {
                //(1 << count) - 1 == bit mask of all the bits used
                drawnLeaves[i].OwnerId = provinceIds[(rawData[Offset] >> readIndex) & ((1 << width) - 1)];
                readIndex += width;
                if (readIndex == 8)
                {
                    readIndex = 0;
                    Offset++;
                }
            }
            // A partly used final byte is skipped so the colour data starts on a byte boundary.
            if (readIndex != 0)
                Offset += 1;
        }


        public void DiscardData()
        {
            decompressed = false;
            Children = null;
            provinceIds = null;
            drawnLeaves = null;
        }

     

        public override string ToString()
        {
            return String.Format("X={0}, Y={1}, {2}", X, Y, base.ToString());
        }

        public bool ForAllProvinceIds(Predicate<PixelOwnership> test)
        {
            return provinceIds.All(pixel => test(pixel));
        }

        /// <summary>
        /// Sorting fixes the id order; the ownership indices written later are looked up in this
        /// sorted list, so it must be set before FinishedToRaw.
        /// </summary>
        public void SetProvinceIds(IEnumerable<PixelOwnership> source)
        {
            if (provinceIds == null)
                provinceIds = new List<PixelOwnership>();
            provinceIds.Clear();
            provinceIds.Capacity = source.Count();
            foreach (var ownership in source)
                provinceIds.Add(ownership);
            provinceIds.Sort();
        }

        public void FinishedToRaw()
        {
            var newData = new List<byte>(50);

            if (Settings.IdsAreNewWay)
                WriteProvinceIdsNewWay(newData);
            else
                WriteProvinceIdsOldWay(newData);
            WriteQuadTree(newData);
            WriteOwnership(newData);
            WriteGrayscale(newData);

            rawData = newData.ToArray();
        }

        private void WriteProvinceIdsNewWay(List<byte> newData)
        {
            foreach (var ownership in provinceIds)
            {
                // The argument is the index of the first non-border entry for the same owner,
                // which the reader recovers as its base.
                UInt16 id = ownership.ToUshortNewWay(provinceIds.FindIndex(pixel => pixel.OwnerId == ownership.OwnerId && !pixel.IsBorder), false);
                newData.Add((byte)(id & 0xFF));
                newData.Add((byte)((id >> 8) & 0xFF));
            }
            // Sets the top bit on the last word, marking the end of the id list; an empty list
            // would throw here.
            newData[newData.Count - 1] = (byte)(newData[newData.Count - 1] | (1 << 7));
        }

        //Needs to be different or the read array "nibbles" are off;
        //under the old way the index into the "adjacency" array is only 4 bits and other stuff
        //is too long like the bit pattern owning the pixels base province
        private void WriteProvinceIdsOldWay(List<byte> newData)
        {
            foreach (var ownership in provinceIds)
            {
                UInt16 id = ownership.ToUshortOldWay(provinceIds.FindIndex(pixel => pixel.OwnerId == ownership.OwnerId && !pixel.IsBorder), false);
                newData.Add((byte)(id & 0xFF));
                newData.Add((byte)((id >> 8) & 0xFF));
            }
            newData[newData.Count - 1] = (byte)(newData[newData.Count - 1] | (1 << 7));
        }

        private void WriteQuadTree(List<byte> newData)
        {
            List<bool> areLeaves = new List<bool>(10);
            AppendNumbers(areLeaves);

            BitArray toWrite = new BitArray(areLeaves.ToArray());
            int bytesToWrite = (toWrite.Count + 7) / 8;
            for (int i = 0; i < bytesToWrite; i++)
            {
                byte current = 0;
                // The final byte holds only the leftover bits, e.g. 13 flags give a full byte and
                // then 5 bits.
                int loops = (i == bytesToWrite - 1 ? (toWrite.Count % 8 == 0 ? 8 : toWrite.Count % 8) : 8);

                for (int j = 0; j < loops; j++)
                {
                    current |= (byte)((toWrite[i * 8 + j] ? 1 : 0) << j);
                }
                newData.Add(current);
            }
        }

        /// <summary>
        /// Per-byte counts here, 8, 4 and 2 ids, mirror the 1, 2 and 4 bit widths used by
        /// GetLeafOwnership.
        /// </summary>
        private void WriteOwnership(List<byte> newData)
        {
            if (this.provinceIds.Count != 1)
            {
                List<int> ownerIdPositions = new List<int>(50);
                AppendOwnerIdInfo(this.provinceIds, ownerIdPositions);

                if (provinceIds.Count == 2)
                {
                    WriteOwnerIdInfo(newData, ownerIdPositions, 8);
                }
                else if (provinceIds.Count <= 4)
                {
                    WriteOwnerIdInfo(newData, ownerIdPositions, 4);
                }
                else if (provinceIds.Count <= 16)
                {
                    WriteOwnerIdInfo(newData, ownerIdPositions, 2);
                }
                else
                {
                    foreach (int i in ownerIdPositions)
                        newData.Add((byte)i);
                }
            }
        }

        private void WriteGrayscale(List<byte> newData)
        {
            List<byte> grayscaleColors = new List<byte>(50);
            AppendColorInfo(grayscaleColors);

            // Pads to a multiple of 4 so every group fills exactly three bytes.
            while (grayscaleColors.Count % 4 != 0)
                grayscaleColors.Add((byte)0);

            for (int i = 0; i < (grayscaleColors.Count / 4); i++)
            {
                byte smallest = grayscaleColors[(i * 4)];
                smallest = (byte)(smallest | ((grayscaleColors[(i * 4) + 1] & 3) << 6));

                byte middle = (byte)(grayscaleColors[(i * 4) + 1] >> 2);
                middle = (byte)(middle | ((grayscaleColors[(i * 4) + 2] & 15) << 4));

                byte largest = (byte)(grayscaleColors[(i * 4) + 2] >> 4);
                largest = (byte)(largest | (grayscaleColors[(i * 4) + 3] << 2));
                newData.Add(smallest);
                newData.Add(middle);
                newData.Add(largest);
            }
        }

        /// <summary>
        /// Write the run of province ids to the new raw data
        /// </summary>
        /// <param name="newData">the new raw data</param>
        /// <param name="ownerIdPositions">run of province ids</param>
        /// <param name="numInByte">how many province ids fit in each byte</param>
        private static void WriteOwnerIdInfo(List<byte> newData, List<int> ownerIdPositions, int numInByte)
        {
            int max = ((ownerIdPositions.Count + numInByte - 1) / numInByte);
            int width = 8 / numInByte;
            int mask = (1 << width) - 1;
            for (int i = 0; i < max; i++)
            {
                byte current = 0;
                // The last byte holds only the remaining ids, e.g. 10 ids at 4 per byte fill bytes
                // of 4, 4 and 2.
                int loops = (i == max - 1 ? (ownerIdPositions.Count % numInByte == 0 ? numInByte : ownerIdPositions.Count % numInByte) : numInByte);

                for (int j = 0; j < loops; j++)
                {
                    current |= (byte)((ownerIdPositions[i * numInByte + j] & mask) << (j * width));
                }
                newData.Add(current);
            }
        }

        public void Write(IStreamWriter stream)
        {
            stream.WriteBytes(rawData);
        }

        public int StreamLength { get { return rawData.Length; } }
    }
}
