/*
 * Collects bytes in an in-memory list and writes them all to a file when committed or disposed.
 * The Write methods append values, little-endian unless the name says BigEndian. SetByte and
 * SetInt32 overwrite bytes that were already appended. Dispose, Close and the finalizer all commit
 * the buffer. Dispose(true) then clears the path and the buffer, so any later disposal does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace CoreLib.Io
{
	[Obsolete("This may have errors!")]
	public class ByteWriter : IEnumerable<byte>, IDisposable
	{
		/// <summary>
		/// Set to null once disposed, which makes later Dispose calls return at once.
		/// </summary>
		private string path;
		private List<byte> data;

		public int Length { get { return data.Count; } }

		/// <summary>
		/// Reads or replaces the last byte appended; on an empty buffer the index is -1 and the
		/// list throws.
		/// </summary>
		public byte Current{ get { return data [data.Count - 1]; } set { data [data.Count - 1] = value; }}

		/// <summary>
		/// estimatedSize only sets the list's starting capacity; Length still starts at 0.
		/// </summary>
		public ByteWriter (string path, int estimatedSize)
		{
			this.path = path;
			data = new List<byte> (estimatedSize);
		}

		public ByteWriter (string path) : this(path, 1000)
		{
			
		}

		public void SetByte(int position, byte value)
		{
			data [position] = value;
		}

		/// <summary>
		/// Overwrites four existing bytes, low byte first, so position + 3 must be below Length:
		/// 0x01020304 at position 0 becomes 04 03 02 01.
		/// </summary>
		public void SetInt32(int position, int value)
		{
			data [position + 0] = (byte)((value >> 0) & 0xFF);
			data [position + 1] = (byte)((value >> 8) & 0xFF);
			data [position + 2] = (byte)((value >> 16) & 0xFF);
			data [position + 3] = (byte)((value >> 24) & 0xFF);
		}

		[DebuggerHidden]
		public void WriteBool(Boolean b)
		{
			data.Add (b ? (byte)1 : (byte)0);
		}

		[DebuggerHidden]
		public void WriteByte()
		{
			data.Add (0);
		}

		[DebuggerHidden]
		public void WriteByte(Byte b)
		{
			data.Add (b);
		}

		[DebuggerHidden]
		[CLSCompliant(false)]
		public void WriteSbyte(SByte b)
		{
			// The cast keeps the two's-complement bits, so -1 is stored as 0xFF.
			data.Add ((byte)b);
		}

		[DebuggerHidden]
		public void WriteBool(params Boolean[] b)
		{
			foreach (var a in b)
				data.Add (a ? (byte)1 : (byte)0);
		}

		[DebuggerHidden]
		public void WriteBytes(params byte[] buffer)
		{
			foreach (var a in buffer)
				data.Add (a);
		}

		[DebuggerHidden]
		public void WriteInt16(Int16 s)
		{
			data.Add ((byte)((s >> 0) & 0xFF));
			data.Add ((byte)((s >> 8) & 0xFF));
		}

		[DebuggerHidden]
		public void WriteInt16BigEndian(Int16 s)
		{
			data.Add ((byte)((s >> 8) & 0xFF));
			data.Add ((byte)((s >> 0) & 0xFF));
		}

		[DebuggerHidden]
		[CLSCompliant(false)]
		public void WriteUInt16(UInt16 s)
		{
			data.Add ((byte)((s >> 0) & 0xFF));
			data.Add ((byte)((s >> 8) & 0xFF));
		}

		[DebuggerHidden]
		[CLSCompliant(false)]
		public void WriteUInt16BigEndian(UInt16 s)
		{
			data.Add ((byte)((s >> 8) & 0xFF));
			data.Add ((byte)((s >> 0) & 0xFF));
		}

		[DebuggerHidden]
		public void WriteInt32(Int32 i)
		{
			data.Add ((byte)((i >> 0) & 0xFF));
			data.Add ((byte)((i >> 8) & 0xFF));
			data.Add ((byte)((i >> 16) & 0xFF));
			data.Add ((byte)((i >> 24) & 0xFF));
		}

		[DebuggerHidden]
		public void WriteInt32BigEndian(Int32 i)
		{
			// Most significant byte first: 0x01020304 is appended as 01 02 03 04.
			data.Add ((byte)((i >> 24) & 0xFF));
			data.Add ((byte)((i >> 16) & 0xFF));
			data.Add ((byte)((i >> 8) & 0xFF));
			data.Add ((byte)((i >> 0) & 0xFF));
		}

		[DebuggerHidden]
		public void WriteAsPascalString(String s)
		{
			// One length byte comes before the characters, so the string takes Length + 1 bytes.
			data.Add ((byte)s.Length);
			WriteAsFixedLengthPascalString (s);
		}

		[DebuggerHidden]
		public void WriteAsPaddedPascalString(String s, Int32 pad)
		{
			WriteAsPascalString (s);
			// Adds the zero bytes that bring length + 1, counting the length prefix, to a multiple
			// of pad: "abc" with pad 4 gives 0 extra bytes, "ab" gives 1.
			Pad ((pad - (s.Length + 1) % pad) % pad);
		}

		[DebuggerHidden]
		public void WriteAsFixedLengthPascalString(String s)
		{
			foreach (var c in s)
				data.Add (c.ToByte ());
		}

		[DebuggerHidden]
		public void WriteString(String value)
		{
			// The length prefix is big-endian, but each char goes through WriteInt16, which is
			// little-endian: "A" becomes 00 00 00 01 41 00.
			WriteInt32BigEndian (value.Length);

			foreach (var c in value)
				WriteInt16 ((short)c);
		}

		[DebuggerHidden]
		public void Pad(Int32 length)
		{
			for (int a = 0; a < length; a++)
				data.Add (0);
		}

		[DebuggerHidden]
		public void Write(IStreamable data)
		{
		}

		public void Write<T>(IEnumerable<T> items) where T : IStreamable
		{
		}

		[DebuggerHidden]
		public void Commit()
		{
			// FileMode.Create truncates an existing file, so each Commit rewrites the whole buffer
			// from the start.
			using (var s = new FileStream (path, FileMode.Create)) {
				foreach(var b in data) s.WriteByte (b);
			}
		}

		[DebuggerHidden]
		public void Close()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		[DebuggerHidden]
		public void Dispose(Boolean disposing)
		{
			// A null path marks a writer that was already disposed, so Close followed by Dispose
			// commits only once.
			if (path == null)
				return;
			Commit ();

			// From the finalizer, disposing is false: the file is still written but the fields
			// stay as they are. After Dispose(true), data is null and further writes throw.
			if (disposing) {
				path = null;
				data = null;
			}
		}

		[DebuggerHidden]
		public void Dispose()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		[DebuggerHidden]
		~ByteWriter()
		{
			Dispose (false);
		}

		public void Filler(Int32 bytes)
		{
			for (int a = 0; a < bytes; a++)
				data.Add (0);
		}

		[DebuggerHidden]
		public IEnumerator<byte> GetEnumerator ()
		{
			return data.GetEnumerator();
		}

		[DebuggerHidden]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
	}

}
