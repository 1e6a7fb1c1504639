/*
 * Reads a binary naval distance table and dumps it as text. The file starts with a 32-bit province
 * count N, followed by N records. Each record holds N pairs of 16-bit low and high values, padded
 * up to 1500 pairs, so every record takes 6000 bytes.
 */
using System;
using System.Collections.Generic;
using CoreLib.Graphics;
using CoreLib.Io;

namespace MapUtility
{
	public class NavalDist
	{
		const int BlockLength = 1500;

		string path;
		NavalDistProvince[] provinces;
		public int NumProvinces { get; private set; }

		public NavalDist(string path)
		{
			this.path = path;
			using (var reader = new ByteReader(path, true))
			{
				this.NumProvinces = reader.ReadInt32();
				this.provinces = new NavalDistProvince[this.NumProvinces];
				for (int i=0; i < this.NumProvinces; i++)
				{
					this.provinces[i] = new NavalDistProvince(reader, NavalDist.BlockLength, this.NumProvinces);
				}
			}
		}

		public void ExportData(string dest)
		{
			using (var file = new System.IO.StreamWriter(dest, false))
			{
				file.WriteLine("NumProvinces: " + this.NumProvinces.ToString());
				file.WriteLine();
				for (int i=0; i < this.NumProvinces; i++)
				{
					file.WriteLine("Province " + i.ToString());
					var prov = this.provinces[i];
					for (int j=0; j < this.NumProvinces; j++)
					{
						var entry = prov[j];
						// Writes one line per destination j of the current province, as "j: lo: x
						// hi: y".
						file.WriteLine("{0}:\tlo: {1}\thi: {2}", j.ToString(), entry.low.ToString(), entry.high.ToString());
					}
					file.WriteLine();
				}
			}
		}
	}

	public class NavalDistProvince : System.Collections.Generic.IEnumerable<NavalDistEntry>
	{
		NavalDistEntry[] entries;

		public NavalDistProvince(IStreamReader dataStream, int blockLength, int numEntries)
		{
			this.entries = new NavalDistEntry[numEntries];
			for (int i=0; i<numEntries; i++)
			{
				var low = dataStream.ReadUInt16();
				var high = dataStream.ReadUInt16();
				this.entries[i] = new NavalDistEntry(low, high);
			}
			// Skips the unused pairs of the 1500-pair block. With N = 1000 it advances (1500 -
			// 1000) * 4 = 2000 bytes to reach the next record.
			dataStream.Position += (blockLength - numEntries) * 4;
		}

		public NavalDistEntry this[int pos]
		{
			get { return this.entries[pos]; }
		}

		#region IEnumerable implementation
		public IEnumerator<NavalDistEntry> GetEnumerator()
		{
			for (int i=0; i<this.entries.Length; i++)
			{
				yield return this.entries[i];
			}
		}

		/// <summary>
		/// The non-generic enumerator walks the same array as the generic one.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.entries.GetEnumerator();
		}
		#endregion
	}

	public struct NavalDistEntry
	{
		public int low, high;

		public NavalDistEntry(int low, int high)
		{
			this.low = low; this.high = high;
		}

		public override string ToString()
		{
			return String.Format("Low: {0} High: {1}", this.low.ToString(), this.high.ToString());
		}
	}
}
