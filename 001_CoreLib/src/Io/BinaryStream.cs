using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace CoreLib.Io
{
	/// <summary>
	/// A <see cref="IStreamReaderWriter"/> encoded in Little Endian.
	/// Uses the more verbose Write* methods for potential type conversion.
	/// </summary>
	public class BinaryStream : IStreamReaderWriter
	{
		/// <summary>
		/// Scratch space shared by every fixed-size read and write, so an instance must not be used
		/// from two threads at once. Its 16-byte size sets FillBuffer's limit.
		/// </summary>
		private byte[] buffer = new byte[16];
		private Stream stream;
		private bool disposed;

		#region Properties
		/// <summary>
		/// Gets whether the stream can read.
		/// </summary>
		public bool CanRead
		{
			[DebuggerHidden]
			get { return stream.CanRead; }
		}
		/// <summary>
		/// Gets whether the stream can write.
		/// </summary>
		public bool CanWrite
		{
			[DebuggerHidden]
			get { return stream.CanWrite; }
		}
		/// <summary>
		/// Gets whether the stream can seek.
		/// </summary>
		public bool CanSeek
		{
			[DebuggerHidden]
			get { return stream.CanSeek; }
		}
		/// <summary>
		/// Moves to the specified position.
		/// Remember if the current position + the data read would exceed the bounds of the file an
		/// <see cref="IndexOutOfRangeException"/> will be thrown.
		/// </summary>
		public int Position
		{
			// Narrowed to int, so positions past int.MaxValue do not fit.
			[DebuggerHidden]
			get { return (int)stream.Position; }
			[DebuggerHidden]
			set { stream.Position = value; }
		}
		/// <summary>
		/// Returns the length of the stream.
		/// </summary>
		public int Length
		{
			[DebuggerHidden]
			get { return (int)stream.Length; }
		}
		#endregion

		#region Ctors
		/// <summary>
		/// Sets up our <see cref="BinaryStream"/> to process the specified <see cref="Stream"/>.
		/// </summary>
		public BinaryStream(Stream stream)
		{ this.stream = stream; }
		/// <summary>
		/// Sets up our <see cref="BinaryStream"/> to process the specified file.
		/// </summary>
		public BinaryStream(string path, FileMode mode)
			: this(new FileStream(path, mode))
		{ }
		/// <summary>
		/// Sets up our <see cref="BinaryStream"/> to process the specified file.
		/// If the file does not exist it is automatically created with all the required permissions.
		/// </summary>
		public BinaryStream(string path)
			: this(new FileStream(path, FileMode.OpenOrCreate))
		{ }
		#endregion

		#region Dispose and finalize patterns
		/// <summary>
		/// Called by Dispose() and Finalize() to deallocate managed and unmanaged resources.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// The stream is closed on both paths, and a second call does nothing more. Only
			// Dispose(true) clears the references.
			if (!disposed)
			{
				//Free unmanaged resources
				if (stream != null)
					stream.Close();
				
				// After Dispose(true), stream is null, so later calls throw
				// ObjectDisposedException through Throw. The explicit IDisposable.Dispose, which a
				// using block calls, and the finalizer pass false. In that case stream stays set
				// but closed, and finalization is not suppressed.
				if (disposing)
				{
					//Free managed resources
					buffer = null;
					stream = null;
				}
			}
			disposed = true;
		}


		/// <summary>
		/// Closes this object and disposes the current <see cref="BinaryStream"/>'s underlying <see cref="Stream"/>.
		/// </summary>
		public void Close() { Dispose(); }
		/// <summary>
		/// Implementation of dispose pattern.
		/// Calls the deallocator and suppresses finalization.
		/// </summary>
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		/// <summary>
		/// Calls the deallocator without releasing the managed references and without suppressing finalization.
		/// </summary>
		void IDisposable.Dispose() { Dispose(false); }
		/// <summary>
		/// Calls the deallocator.
		/// </summary>
		~BinaryStream() { Dispose(false); }
		#endregion

		//Helper methods
		private void FillBuffer(int numBytes)
		{
			// Limited to the 16-byte buffer. Counts outside 1 to 16 throw a plain Exception.
			if (numBytes < 1 || numBytes > 16) throw new Exception();
			ReadExactly(buffer, numBytes);
		}
		/// <summary>
		/// Reads count bytes into target, over as many reads as the stream needs, and throws at
		/// the end of the stream instead of leaving the rest unread.
		/// </summary>
		private void ReadExactly(byte[] target, int count)
		{
			int read = 0, length = 0;
			// Stream.Read may return fewer bytes than asked, so it loops until count is reached or
			// a read returns 0. For example, a 4-byte request may arrive as 3 and then 1.
			try { while (read < count && (length = stream.Read(target, read, count - read)) > 0) read += length; }
			catch (NullReferenceException nrEx) { Throw(nrEx); }
			// A short read throws, but the bytes already read stay consumed and the position has
			// moved.
			if (read < count) throw new EndOfStreamException();
		}

		/// <summary>
		/// Moves forward (when given a positive value) or backwards (when given a negative value) for the specified amount of <see cref="byte"/>s.
		/// </summary>
		[DebuggerHidden]
		public void MoveBytes(int value) { Position += value; }
		/// <summary>
		/// Reads the specified amount of fixed-length <see cref="byte"/>s and returns them.
		/// </summary>
		[DebuggerHidden]
		public byte[] ReadBytes(int count)
		{
			// A count of 0 returns an empty array. A negative count throws while allocating.
			byte[] newBuffer = new byte[count];
			ReadExactly(newBuffer, count);
			return newBuffer;
		}
		
		/// <summary>
		/// Reads a <see cref="bool"/> from the stream.
		/// A 0 represents <see langword="false"/>, any other representation and the function will return <see langword="true"/>.
		/// </summary>
		[DebuggerHidden]
		public bool ReadBool()
		{ return ReadByte() != 0; }
		/// <summary>
		/// Reads a fixed-length <see cref="byte"/> from the stream.
		/// A 0 represents <see langword="false"/>, any other representation and the function will return <see langword="true"/>.
		/// </summary>
		[DebuggerHidden]
		public bool ReadInt16Bool()
		{ return ReadInt16() != 0; }
		/// <summary>
		/// Reads a fixed-length <see cref="byte"/> from the stream.
		/// A 0 represents <see langword="false"/>, any other representation and the function will return <see langword="true"/>.
		/// </summary>
		[DebuggerHidden]
		public bool ReadInt32Bool()
		{ return ReadInt32() != 0; }

		/// <summary>
		/// Reads a non-consuming <see cref="byte"/> from the stream.
		/// </summary>
		[DebuggerHidden]
		public byte ReadByte()
		{
			// Stream.ReadByte returns -1 at the end, which this cast turns into 255. The end of
			// the stream is read as 0xFF instead of throwing, unlike the fixed-size reads.
			try { return (byte)stream.ReadByte(); }
			catch (NullReferenceException nrEx) { Throw(nrEx); }
			return 0; //Unreachable
		}
		/// <summary>
		/// Reads a non-consuming <see cref="sbyte"/> from the stream.
		/// </summary>
		[CLSCompliant(false)]
		[DebuggerHidden]
		public sbyte ReadSbyte()
		{ return (sbyte)ReadByte(); }
		/// <summary>
		/// Reads a fixed-length <see cref="byte"/> from the stream.
		/// </summary>
		[DebuggerHidden]
		public short ReadInt16()
		{
			this.FillBuffer(2);
			// Little-endian: bytes 34 12 give 0x1234.
			return (short)(buffer[0] | (buffer[1] << 8));
		}
		/// <summary>
		/// Reads a fixed-length <see cref="byte"/> as big endian from the stream.
		/// </summary>
		[CLSCompliant(false)]
		[DebuggerHidden]
		public ushort ReadUInt16()
		{
			this.FillBuffer(2);
			return (ushort)(buffer[0] | (buffer[1] << 8));
		}
		[DebuggerHidden]
		public short ReadInt16BigEndian()
		{
			this.FillBuffer(2);
			// Big-endian: bytes 12 34 give 0x1234.
			return (short)((buffer[0] << 8) | buffer[1]);
		}
		[CLSCompliant(false)]
		[DebuggerHidden]
		public ushort ReadUInt16BigEndian()
		{
			this.FillBuffer(2);
			return (ushort)((buffer[0] << 8) | buffer[1]);
		}
		[DebuggerHidden]
		public int ReadInt32()
		{
			this.FillBuffer(4);
			// The top byte shifts into the sign bit, so FF FF FF FF gives -1.
			return buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
		}
		[CLSCompliant(false)]
		[DebuggerHidden]
		public uint ReadUInt32()
		{
			this.FillBuffer(4);
			return buffer[0] | (uint)(buffer[1] << 8) | (uint)(buffer[2] << 16) | (uint)(buffer[3] << 24);
		}
		[CLSCompliant(false)]
		[DebuggerHidden]
		public uint ReadUInt32BigEndian()
		{
			this.FillBuffer(4);
			return (uint)(buffer[0] << 24) | (uint)(buffer[1] << 16) | (uint)(buffer[2] << 8) | buffer[3];
		}
		[DebuggerHidden]
		public int ReadInt32BigEndian()
		{
			this.FillBuffer(4);
			return (buffer[0] << 24) | (buffer[1] << 16) | (buffer[2] << 8) | buffer[3];
		}
		[DebuggerHidden]
		public long ReadInt64()
		{
			this.FillBuffer(8);
			// Each byte is widened to long before shifting. An int shifted by 32 or more would use
			// the count modulo 32.
			return buffer[0] | ((long)buffer[1] << 8) | ((long)buffer[2] << 16) | ((long)buffer[3] << 24) | ((long)buffer[4] << 32) | ((long)buffer[5] << 40) | ((long)buffer[6] << 48) | ((long)buffer[7] << 56);
		}
		[DebuggerHidden]
		public long ReadInt64BigEndian()
		{
			this.FillBuffer(8);
			return ((long)buffer[0] << 56) | ((long)buffer[1] << 48) | ((long)buffer[2] << 40) | ((long)buffer[3] << 32) | ((long)buffer[4] << 24) | ((long)buffer[5] << 16) | ((long)buffer[6] << 8) | (buffer[7]);
		}
		[DebuggerHidden]
		[CLSCompliant(false)]
		public ulong ReadUInt64()
		{
			this.FillBuffer(8);
			return buffer[0] | ((ulong)buffer[1] << 8) | ((ulong)buffer[2] << 16) | ((ulong)buffer[3] << 24) | ((ulong)buffer[4] << 32) | ((ulong)buffer[5] << 40) | ((ulong)buffer[6] << 48) | ((ulong)buffer[7] << 56);
		}
		[DebuggerHidden]
		[CLSCompliant(false)]
		public ulong ReadUInt64BigEndian()
		{
			this.FillBuffer(8);
			return ((ulong)buffer[0] << 56) | ((ulong)buffer[1] << 48) | ((ulong)buffer[2] << 40) | ((ulong)buffer[3] << 32) | ((ulong)buffer[4] << 24) | ((ulong)buffer[5] << 16) | ((ulong)buffer[6] << 8) | (buffer[7]);
		}

		[DebuggerHidden]
		public string ReadString()
		{
			// The int32 prefix counts UTF-16 units, each stored as 2 little-endian bytes, so "ab"
			// takes 8 bytes. This pairs with WriteString. A negative prefix throws in the
			// StringBuilder constructor.
			int length = ReadInt32();
			StringBuilder sb = new StringBuilder(length);
			for (int i = 0; i < length; i++)
			{
				sb.Append((char)ReadInt16());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads a <see cref="string"/> whose first <see cref="byte"/> represents it's length.
		/// </summary>
		[DebuggerHidden]
		public string ReadPascalString()
		{
			// The length is one byte, so at most 255 bytes are read.
			byte len = ReadByte();
			return ReadPascalString(len);
		}
		/// <summary>
		/// Reads a <see cref="string"/> whose first <see cref="byte"/> represents it's length.
		/// The ending pad of the string is then skipped, until the data stream is divisible by the pad.
		/// </summary>
		[DebuggerHidden]
		public string ReadPaddedPascalString(int pad)
		{
			int start = Position;
			string result = ReadPascalString();
			// Padding counts raw bytes read, including the length byte, not the returned string.
			// With pad 2, a 3-byte name uses 4 bytes and a 2-byte name skips 1 byte. A pad of 0
			// throws DivideByZeroException.
			Position += (pad - (Position - start) % pad) % pad;
			return result;
		}
		/// <summary>
		/// Reads a <see cref="string"/> whose length is the specified value.
		/// </summary>
		[DebuggerHidden]
		public string ReadPascalString(int length)
		{
			byte[] data = ReadBytes(length);
			StringBuilder sb = new StringBuilder(length);
			foreach (byte c in data)
				sb.Append(c.ToChar());

			//\n (lf) on it's own does not move the cursor back to position 0 so we stuff \r (cr) inbetween newlines
			int col = sb.Length;
			for (int i = 0; i < col; i++)
			{
				// i++ steps onto the '\n' just shifted right, and the loop then steps past it. col
				// grows by one for each inserted '\r'.
				if (sb[i] == '\n')
				{
					sb.Insert(i++, '\r');
					col++;
				}
			}

			// Null bytes are removed after the length has been consumed, so the result can be
			// shorter than length.
			sb.Replace("\0", "");
			return sb.ToString();
		}
		[DebuggerHidden]
		public string ReadNullTerminatedPascalString()
		{
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				// Checked before every byte because ReadByte returns 255 at the end rather than 0.
				// Without this check, a missing terminator would loop forever. This requires a
				// seekable stream.
				if (Position >= Length) throw new EndOfStreamException();
				char current = ReadByte().ToChar();
				if (current == '\0') return sb.ToString();
				sb.Append(current);
			}
		}

		//Writing
		/// <summary>
		/// Writes an <see cref="IStreamable"/> type to the current <see cref="BinaryStream"/>.
		/// </summary>
		[CLSCompliant(false)]
		[DebuggerHidden]
		public void Write(IStreamable data)
		{ try { data.Write(this); } catch (NullReferenceException nrEx) { Throw(nrEx); } }

		[DebuggerHidden]
		private void WriteBuffer(int length)
		{ try { this.stream.Write(this.buffer, 0, length); } catch (NullReferenceException nrEx) { Throw(nrEx); } }

		/// <summary>
		/// Writes a fixed-length <see cref="bool"/> from the stream, 1 for <see langword="true"/> and 0 for <see langword="false"/>.
		/// </summary>
		[DebuggerHidden]
		public void WriteBool(bool value)
		{
			// Writes exactly 1 or 0, while ReadBool accepts any nonzero byte as true.
			buffer[0] = value ? (byte)1 : (byte)0;
			try { stream.Write(this.buffer, 0, 1); }
			catch (NullReferenceException nrEx) { Throw(nrEx); }
		}
		/// <summary>
		/// Writes multiple <see cref="bool"/>s to the stream.
		/// </summary>
		[DebuggerHidden]
		public void WriteBool(params bool[] value)
		{ foreach (bool item in value) { WriteBool(item); } }
		/// <summary>
		/// Writes a <see cref="byte"/> to the stream.
		/// </summary>
		[DebuggerHidden]
		public void WriteByte(byte value)
		{ try { stream.WriteByte(value); } catch (NullReferenceException nrEx) { Throw(nrEx); } }
		/// <summary>
		/// Writes a <see cref="byte"/> with the value 0.
		/// </summary>
		[DebuggerHidden]
		public void WriteByte()
		{ try { stream.WriteByte(0); } catch (NullReferenceException nrEx) { Throw(nrEx); } }
		/// <summary>
		/// Writes a <see cref="sbyte"/> to the underlying <see cref="Stream"/>.
		/// </summary>
		[CLSCompliant(false)]
		[DebuggerHidden]
		public void WriteSbyte(sbyte value)
		{ try { this.stream.WriteByte((byte)value); } catch (NullReferenceException nrEx) { Throw(nrEx); } }
		/// <summary>
		/// Writes a <see cref="byte"/> array to the stream given a starting index at the array and a length to write.
		/// </summary>
		[DebuggerHidden]
		public void WriteBytes(byte[] buffer, int index, int count)
		{ try { this.stream.Write(buffer, index, count); } catch (NullReferenceException nrEx) { Throw(nrEx); } }
		/// <summary>
		/// Writes a <see cref="byte"/> array to the stream in whole - equivalent to WriteBytes(buffer, 0, buffer.Length).
		/// </summary>
		[DebuggerHidden]
		public void WriteBytes(params byte[] buffer)
		{
			if (buffer == null) throw new ArgumentNullException("buffer");
			try { this.stream.Write(buffer, 0, buffer.Length); } catch (NullReferenceException nrEx) { Throw(nrEx); }
		}
		/// <summary>
		/// Writes two fixed-length <see cref="byte"/>s.
		/// </summary>
		[DebuggerHidden]
		public void WriteInt16(short value)
		{
			// Little-endian, low byte first. This matches ReadInt16.
			this.buffer[0] = (byte)value;
			this.buffer[1] = (byte)(value >> 8);
			this.WriteBuffer(2);
		}
		/// <summary>
		/// Writes two fixed-length unsigned <see cref="byte"/>s.
		/// </summary>
		[CLSCompliant(false)]
		[DebuggerHidden]
		public void WriteUInt16(ushort value)
		{
			this.buffer[0] = (byte)value;
			this.buffer[1] = (byte)(value >> 8);
			this.WriteBuffer(2);
		}
		[DebuggerHidden]
		public void WriteInt16BigEndian(short value)
		{
			// Big-endian, high byte first. This matches ReadInt16BigEndian.
			this.buffer[1] = (byte)value;
			this.buffer[0] = (byte)(value >> 8);
			this.WriteBuffer(2);
		}
		[CLSCompliant(false)]
		[DebuggerHidden]
		public void WriteUInt16BigEndian(ushort value)
		{
			this.buffer[1] = (byte)value;
			this.buffer[0] = (byte)(value >> 8);
			this.WriteBuffer(2);
		}
		[DebuggerHidden]
		public void WriteInt32(int value)
		{
			this.buffer[0] = (byte)value;
			this.buffer[1] = (byte)(value >> 8);
			this.buffer[2] = (byte)(value >> 16);
			this.buffer[3] = (byte)(value >> 24);
			this.WriteBuffer(4);
		}
		[CLSCompliant(false)]
		[DebuggerHidden]
		public void WriteUInt32(uint value)
		{
			this.buffer[0] = (byte)value;
			this.buffer[1] = (byte)(value >> 8);
			this.buffer[2] = (byte)(value >> 16);
			this.buffer[3] = (byte)(value >> 24);
			this.WriteBuffer(4);
		}
		
		[DebuggerHidden]
		public void WriteInt32BigEndian(int value)
		{
			this.buffer[3] = (byte)value;
			this.buffer[2] = (byte)(value >> 8);
			this.buffer[1] = (byte)(value >> 16);
			this.buffer[0] = (byte)(value >> 24);
			this.WriteBuffer(4);
		}

		[CLSCompliant(false)]
		[DebuggerHidden]
		public void WriteUInt32BigEndian(uint value)
		{
			this.buffer[3] = (byte)value;
			this.buffer[2] = (byte)(value >> 8);
			this.buffer[1] = (byte)(value >> 16);
			this.buffer[0] = (byte)(value >> 24);
			this.WriteBuffer(4);
		}
		[DebuggerHidden]
		public void WriteInt64(long value)
		{
			this.buffer[0] = (byte)value;
			this.buffer[1] = (byte)(value >> 8);
			this.buffer[2] = (byte)(value >> 16);
			this.buffer[3] = (byte)(value >> 24);

			this.buffer[4] = (byte)(value >> 32);
			this.buffer[5] = (byte)(value >> 40);
			this.buffer[6] = (byte)(value >> 48);
			this.buffer[7] = (byte)(value >> 56);
			this.WriteBuffer(8);
		}
		[CLSCompliant(false)]
		[DebuggerHidden]
		public void WriteUInt64(ulong value)
		{
			this.buffer[0] = (byte)value;
			this.buffer[1] = (byte)(value >> 8);
			this.buffer[2] = (byte)(value >> 16);
			this.buffer[3] = (byte)(value >> 24);

			this.buffer[4] = (byte)(value >> 32);
			this.buffer[5] = (byte)(value >> 40);
			this.buffer[6] = (byte)(value >> 48);
			this.buffer[7] = (byte)(value >> 56);
			this.WriteBuffer(8);
		}
		[DebuggerHidden]
		public void WriteInt64BigEndian(long value)
		{
			this.buffer[7] = (byte)value;
			this.buffer[6] = (byte)(value >> 8);
			this.buffer[5] = (byte)(value >> 16);
			this.buffer[4] = (byte)(value >> 24);
			this.buffer[3] = (byte)(value >> 32);
			this.buffer[2] = (byte)(value >> 40);
			this.buffer[1] = (byte)(value >> 48);
			this.buffer[0] = (byte)(value >> 56);
			this.WriteBuffer(8);
		}
		[CLSCompliant(false)]
		[DebuggerHidden]
		public void WriteUInt64BigEndian(ulong value)
		{
			this.buffer[7] = (byte)value;
			this.buffer[6] = (byte)(value >> 8);
			this.buffer[5] = (byte)(value >> 16);
			this.buffer[4] = (byte)(value >> 24);
			this.buffer[3] = (byte)(value >> 32);
			this.buffer[2] = (byte)(value >> 40);
			this.buffer[1] = (byte)(value >> 48);
			this.buffer[0] = (byte)(value >> 56);
			this.WriteBuffer(8);
		}

		/// <summary>
		/// Writes a <see cref="string"/>, beginning with the length of the string as the first <see cref="byte"/>.
		/// </summary>
		[DebuggerHidden]
		public void WritePascalString(string s)
		{
			// The cast keeps only the low 8 bits, yet every character is written. s must be 255
			// characters or fewer for the prefix to match, since 256 would write a prefix of 0.
			WriteByte((byte)s.Length);
			WriteFixedLengthPascalString(s);
		}
		/// <summary>
		/// Writes a <see cref="string"/>, beginning with the length of the string as the first <see cref="byte"/>, and ending with a number of null <see cref="byte"/>s
		/// so that the length of the string is divisible by <paramref name="pad"/>.
		/// </summary>
		[DebuggerHidden]
		public void WritePaddedPascalString(string s, int pad)
		{
			WritePascalString(s);
			// Padding counts the length byte, matching ReadPaddedPascalString. With pad 2, "8BIM"
			// takes 5 bytes plus 1 pad byte.
			Pad((pad - (s.Length + 1) % pad) % pad);
		}
		/// <summary>
		/// Writes a <see cref="string"/> in the format of a fixed-length pascal <see cref="string"/>, without the first or last <see cref="byte"/>.
		/// </summary>
		[DebuggerHidden]
		public void WriteFixedLengthPascalString(string s)
		{
			foreach (char c in s) WriteByte(c.ToByte());
		}
		[DebuggerHidden]
		public void WriteString(string value) 
		{
			// Writes an int32 character count, then each char as 2 little-endian bytes. ReadString
			// reads this back.
			WriteInt32(value.Length);
			foreach(char c in value)
			{
				WriteInt16((short)c);
			}
		}
		/// <summary>
		/// Pads the <see cref="BinaryStream"/> with null data.
		/// </summary>
		[DebuggerHidden]
		public void Pad(int length)
		{
			// A length of zero or less writes nothing.
			for (int i = 0; i < length; i++)
			{
				WriteByte(0);
			}
		}
		/// <summary>
		/// Always throws. A null stream after disposal becomes ObjectDisposedException, and any
		/// other null reference is wrapped.
		/// </summary>
		private void Throw(NullReferenceException nrEx)
		{
			if (disposed && stream == null)
			{
				throw new ObjectDisposedException("The BinaryStream has already been disposed.", nrEx);
			}
			throw new NullReferenceException("See InnerException, this is a wrapper.", nrEx);
		}
	}
}
