/*
 * Declares the reading side of a stream: strings in several Pascal-style and other forms, booleans
 * stored as one, two or four bytes, and signed and unsigned integers from 8 to 64 bits, with
 * big-endian variants for 16 bits and wider. Position, length, Close and Dispose come from
 * IStreamOperations.
 */
using System;

namespace CoreLib.Io
{
	/// <summary>
	/// The interface is marked non-CLS-compliant because several members return sbyte, ushort, uint
	/// or ulong.
	/// </summary>
	[CLSCompliant(false)]
	public interface IStreamReader : IStreamOperations
	{
		// Also contains all the methods to allow this interface to be IDisposable
	
		string ReadString();

		string ReadPascalString();

		string ReadPascalString(int length);

		string ReadPaddedPascalString(int pad);

		string ReadNullTerminatedPascalString();


		bool ReadBool();

		bool ReadInt16Bool();

		bool ReadInt32Bool();


		byte ReadByte();

		[CLSCompliant(false)]
		sbyte ReadSbyte();

		byte[] ReadBytes(int count);


		short ReadInt16();

		short ReadInt16BigEndian();

		[CLSCompliant(false)]
		ushort ReadUInt16();

		[CLSCompliant(false)]
		ushort ReadUInt16BigEndian();


		int ReadInt32();

		int ReadInt32BigEndian();

		[CLSCompliant(false)]
		uint ReadUInt32();

		[CLSCompliant(false)]
		uint ReadUInt32BigEndian();


		long ReadInt64();

		long ReadInt64BigEndian();

		[CLSCompliant(false)]
		ulong ReadUInt64();

		[CLSCompliant(false)]
		ulong ReadUInt64BigEndian();
	}
}
