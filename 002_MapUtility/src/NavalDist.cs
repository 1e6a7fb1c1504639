/*
 * Reads a binary table of paired 16-bit values for every ordered pair of provinces and can write
 * it out as text. The file holds a 32-bit province count, then one fixed-size block per province
 * with 1500 four-byte slots, of which only the first count are read.
 */
using System.Collections.Generic;
using System.IO;
using System.Collections;
using CoreLib.Io;

namespace MapUtility {
    public class NavalDist {
        /// <summary>
        /// Slots per province block; each slot is two UInt16 values, so one block is 6000 bytes.
        /// </summary>
        private const int BlockLength = 1500;

        private string path;
        private NavalDistProvince[] provinces;

        public int NumProvinces { get; private set; }

        public NavalDist(string path) {
            this.path = path;
            using (ByteReader reader = new ByteReader(path, true)) {
                NumProvinces = reader.ReadInt32();
                provinces = new NavalDistProvince[NumProvinces];
                for (int i = 0; i < NumProvinces; i++) {
                    // Each province reads from the shared reader in turn, so the blocks must be
                    // read in file order.
                    provinces[i] = new NavalDistProvince(reader, BlockLength, NumProvinces);
                }
            }
        }

        /// <summary>
        /// Writes one section per province with one "index: lo/hi" line for each other province,
        /// overwriting any existing file at dest.
        /// </summary>
        public void ExportData(string dest) {
            using (StreamWriter writer = new StreamWriter(dest, false)) {
                writer.WriteLine("NumProvinces: " + NumProvinces.ToString());
                writer.WriteLine();

                for (int i = 0; i < NumProvinces; i++) {
                    writer.WriteLine("Province " + i.ToString());
                    NavalDistProvince province = provinces[i];
                    for (int j = 0; j < NumProvinces; j++) {
                        NavalDistEntry de = province[j];
                        writer.WriteLine("{0}:\tlo: {1}\thi: {2}", j.ToString(), de.low.ToString(), de.high.ToString());
                    }
                    writer.WriteLine();
                }
            }
        }
    }

    public class NavalDistProvince : IEnumerable<NavalDistEntry> {
        private NavalDistEntry[] entries;


        /// <summary>
        /// Reads numEntries slots and then skips the rest of the fixed block; for example, 1000
        /// provinces read 4000 bytes and skip (1500 - 1000) * 4 = 2000.
        /// </summary>
        public NavalDistProvince(IStreamReader dataStream, int blockLength, int numEntries) {
            entries = new NavalDistEntry[numEntries];
            for (int i = 0; i < numEntries; i++) {
                int lo = dataStream.ReadUInt16();
                int high = dataStream.ReadUInt16();
                entries[i] = new NavalDistEntry(lo, high);
            }
            dataStream.Position += (blockLength - numEntries) * 4;
        }

        public NavalDistEntry this[int pos] {
            get { return entries[pos]; }
        }


        public IEnumerator<NavalDistEntry> GetEnumerator() {
            for (int i = 0; i < entries.Length; i++) {
                yield return entries[i];
            }
        }

        /// <summary>
        /// Goes through the array's own enumerator and yields the same entries, in the same order,
        /// as the generic version.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() {
            return entries.GetEnumerator();
        }
    }

    /// <summary>
    /// A pair of 16-bit values widened to int, in file order: low first, then high.
    /// </summary>
    public struct NavalDistEntry {
        public int low;
        public int high;

        public NavalDistEntry(int low, int high) {
            this.low = low;
            this.high = high;
        }

        public override string ToString() {
            return string.Format("Low: {0} High: {1}", low.ToString(), high.ToString());
        }
    }
}
