using System.IO;

namespace CoreLib.Io
{
	/// <summary>
	/// A little-endian <see cref="BinaryStream"/> that reads a file, loaded whole into memory first when asked.
	/// </summary>
	public sealed class ByteReader : BinaryStream
	{
		public ByteReader(string path, bool loadIntoMemory)
			: base(loadIntoMemory ? (Stream)new MemoryStream(System.IO.File.ReadAllBytes(path)) : new FileStream(path, FileMode.Open, FileAccess.Read))
		{ }
	}
}
