/*
 * Reads a square table of naval distance pairs from a binary file and can dump it as text.
 * NavalDist reads the province count, then hands the same stream to one NavalDistProvince per
 * province. Each NavalDistProvince reads its row of low/high UInt16 pairs and skips the rest of
 * its fixed-size block. ExportData walks the table row by row.
 */
using System.Collections.Generic;
using System.IO;

using CoreLib.Io;

namespace MapUtility
{
    public class NavalDist
    {
        /// <summary>
        /// Each row occupies room for 1500 entries of 4 bytes (two UInt16 values), which is 6000
        /// bytes, whatever the province count.
        /// </summary>
        private const int BlockLength = 1500;

        private string path;
        private NavalDistProvince[] provinces;

        public int NumProvinces { get; private set; }

        public NavalDist(string path)
        {
            this.path = path;
            using (var dataStream = new ByteReader(path, true))
            {
                // The first Int32 is both the number of rows and the number of entries read per
                // row.
                NumProvinces = dataStream.ReadInt32();
                provinces = new NavalDistProvince[NumProvinces];

                for (int i = 0; i < NumProvinces; ++i)
                {
                    provinces[i] = new NavalDistProvince(dataStream, BlockLength, NumProvinces);
                }
            }
        }


        public void ExportData(string dest)
        {
            using (var stream = new StreamWriter(dest))
            {
                stream.WriteLine("NumProvinces: " + NumProvinces);
                stream.WriteLine();
                for (int i = 0; i < NumProvinces; ++i)
                {
                    stream.WriteLine("Province " + i);
                    NavalDistProvince prov = provinces[i];
                    for (int j = 0; j < NumProvinces; ++j)
                    {
                        var entry = prov[j];
                        // Writes one line per pair, so a table of N provinces produces N*N entry
                        // lines.
                        stream.WriteLine("{0}:\tlo: {1}\thi: {2}", j, entry.low, entry.high);            
                    }
                    stream.WriteLine();
                }
            }
        }
    }

    public class NavalDistProvince : IEnumerable<NavalDistEntry>
    {
        private NavalDistEntry[] entries;
        

        public NavalDistProvince(IStreamReader dataStream, int blockLength, int numEntries)
        {
            entries = new NavalDistEntry[numEntries];

            for (int i = 0; i < numEntries; ++i)
            {
                int low = dataStream.ReadUInt16();
                int high = dataStream.ReadUInt16();

                entries[i] = new NavalDistEntry(low, high);
            }

            // Skips the unused tail of the block so the next row starts at its own block. With
            // 1000 entries it reads 4000 bytes and skips 2000.
            dataStream.Position +=  (blockLength - numEntries) * 4;
        }

        public NavalDistEntry this[int pos]
        {
            get { return entries[pos]; }
        }

        public IEnumerator<NavalDistEntry> GetEnumerator()
        {
            for (int i = 0; i < entries.Length; ++i)
            {
                yield return entries[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Yields entries in the same order as the generic enumerator, using the array's own
            // enumerator.
            return entries.GetEnumerator();
        }
    }

    public struct NavalDistEntry
    {
        public int low, high;

        public NavalDistEntry(int low, int high)
        {
            this.low = low;
            this.high = high;
        }

        public override string ToString()
        {
            return string.Format("Low: {0} High: {1}", low, high);
        }
    }
}
