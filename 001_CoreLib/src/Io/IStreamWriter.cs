/*
 * Declares the writing counterpart of IStreamReader: booleans, single bytes and byte ranges,
 * signed and unsigned integers with big-endian variants, several string forms, padding, and
 * writing a whole IStreamable object through Write. It shares position, length, Close and Dispose
 * with the reader through IStreamOperations.
 */
using System;

namespace CoreLib.Io
{
	[CLSCompliant(false)]
	public interface IStreamWriter : IStreamOperations
	{
		// Also contains all the methods to allow this interface to be IDisposable

		void Write(IStreamable data);


		void WriteBool(bool value);

		/// <summary>
		/// The params overloads of WriteBool and WriteBytes let a caller write several values in
		/// one call.
		/// </summary>
		void WriteBool(params bool[] values);


		void WriteByte(byte value);

		void WriteByte();

		[CLSCompliant(false)]
		void WriteSbyte(sbyte value);


		void WriteBytes(byte[] buffer, int index, int count);

		void WriteBytes(params byte[] buffer);


		void WriteInt16(short value);

		void WriteInt16BigEndian(short value);

		[CLSCompliant(false)]
		void WriteUInt16(ushort value);

		[CLSCompliant(false)]
		void WriteUInt16BigEndian(ushort value);


		void WriteInt32(int value);

		void WriteInt32BigEndian(int value);

		[CLSCompliant(false)]
		void WriteUInt32(uint value);

		[CLSCompliant(false)]
		void WriteUInt32BigEndian(uint value);


		void WriteInt64(long value);

		void WriteInt64BigEndian(long value);

		[CLSCompliant(false)]
		void WriteUInt64(ulong value);

		[CLSCompliant(false)]
		void WriteUInt64BigEndian(ulong value);


		void WritePascalString(string s);

		void WritePaddedPascalString(string s, int pad);

		void WriteFixedLengthPascalString(string s);

		void WriteString(string s);


		void Pad(int length);
	}
}
