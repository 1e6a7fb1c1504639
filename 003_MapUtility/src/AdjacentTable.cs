/*
 * Loads each province's neighbor list from a binary file and answers lookups by province id and by
 * position within that list. The constructor reads a rising offset table, then each province's
 * entries, keeps the low 16 bits of each entry's first int, drops duplicates and sorts, so indexed
 * access sees neighbors in ascending order.
 */
using CoreLib.Io;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MapUtility
{
    public sealed class AdjacentTable
    {
        private List<AdjacentProvinceInfo> Provinces = new List<AdjacentProvinceInfo>(3000);

        public AdjacentTable(string path)
        {
            var bytesPerProv = new List<int>(3000);
            using (var reader = new ByteReader(path, true))
            {
                int previous = 0;
                int current;
                // The table ends at the first value smaller than the one before. Example: 0, 3, 5
                // then 2 gives province 0 three entries and province 1 two.
                while ((current = reader.ReadInt32()) >= previous)
                {
                    bytesPerProv.Add(current);
                    previous = current;
                }
                // The value that ended the loop is the first int of the entry data, so the reader
                // steps back over it.
                reader.Position -= 4;

                // The last offset only closes the previous range, so there is one province fewer
                // than offsets.
                for (int i = 0; i < bytesPerProv.Count - 1; i++)
                {
                    int entriesRead = 0;
                    int numEntries = bytesPerProv[i + 1] - bytesPerProv[i];
                    Provinces.Add(new AdjacentProvinceInfo(i));

                    while (entriesRead < numEntries)
                    {
                        ushort connection = (ushort)reader.ReadInt32();
                        // Each entry takes 12 bytes; only its first 4 are used.
                        reader.Position += 8;
                        entriesRead += 1;
                        Provinces[i].AddConnection(connection);
                    }
                    Provinces[i].Sort();
                }
            }
        }

        public AdjacentProvinceInfo this[ushort provID]
        {
            // Linear search by Id; yields null when no province has that id, and the two-argument
            // indexer then throws.
            get { return Provinces.Find(item => item.Id == provID); }
        }

        public ushort this[ushort provID, int index]
        {
            get { return this[provID][index]; }
        }

        public int NumProvinces { get { return Provinces.Count; } }
    }

    public sealed class AdjacentProvinceInfo : IEnumerable<ushort>
    {
        public int Id { get; private set; }

        private List<ushort> ConnectedProvinces = new List<ushort>();

        public AdjacentProvinceInfo(int id)
        {
            Id = id;
        }

        public void AddConnection(ushort connectedProvince)
        {
            if (!ConnectedProvinces.Contains(connectedProvince))
                ConnectedProvinces.Add(connectedProvince);
        }

        public void Sort()
        {
            // ushort values subtract as int, so the comparison cannot overflow.
            ConnectedProvinces.Sort((x, y) => x - y);
        }

        public int IndexOf(ushort province)
        {
            return ConnectedProvinces.IndexOf(province);
        }

        public bool Contains(ushort connection)
        {
            return ConnectedProvinces.Contains(connection);
        }

        public ushort this[int index]
        {
            get { return ConnectedProvinces[index]; }
        }

        public int NumConnections { get { return ConnectedProvinces.Count; } }

        public IEnumerator<ushort> GetEnumerator()
        {
            return ConnectedProvinces.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ConnectedProvinces.GetEnumerator();
        }
    }

}
