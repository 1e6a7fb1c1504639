using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using CoreLib;
using CoreLib.Io;

namespace MapUtility
{
	// I want .NET's StructLayout attribute to include packing for non sequential layouts :(
	[StructLayout(LayoutKind.Explicit, Size = 5)]
	public struct PixelOwnership : IEquatable<PixelOwnership>, IComparable<PixelOwnership>, IStreamable
	{
		/// <summary>
		/// Must match the explicit Size of 5: Read copies exactly this many bytes straight over the
		/// struct, and Write emits 2 + 1 + 2 bytes.
		/// </summary>
		public const int Length = 5;

		[FieldOffset(0)]
		public UInt16 OwnerId;

		/// <summary>
		/// The single flag byte sits between the two ids, so OtherOwner starts at the odd offset 3;
		/// explicit layout keeps the struct at 5 bytes with no padding.
		/// </summary>
		[FieldOffset(2)]
		private ByteFlag data;

		[FieldOffset(3)]
		public UInt16 OtherOwner;

		public PixelOwnership(UInt16 ownerId)
			: this()
		{
			this.OwnerId = ownerId;
		}

		/// <summary>
		/// This constructor always marks the pixel as a border; the one-argument constructor leaves
		/// both flags clear.
		/// </summary>
		public PixelOwnership(UInt16 ownerId, bool isTypeOne, UInt16 otherOwner)
			: this()
		{
			this.OwnerId = ownerId;
			this.IsTypeOne = isTypeOne;
			this.OtherOwner = otherOwner;
			this.IsBorder = true;
		}

		#region Properties
		public bool IsBorder { [DebuggerHidden] get { return this.data[0]; } [DebuggerHidden] set { this.data[0] = value; } }

		public bool IsTypeOne { [DebuggerHidden] get { return this.data[1]; } [DebuggerHidden] set { this.data[1] = value; } }
		#endregion

		#region Equality Methods
		[DebuggerHidden]
		public override bool Equals(object obj)
		{
			try
			{
				// Unboxing a non-PixelOwnership or a null object throws, which is turned into
				// false.
				return this.Equals((PixelOwnership)obj);
			}
			catch (InvalidCastException)
			{
				return false;
			}
			catch (NullReferenceException)
			{
				return false;
			}
		}

		[DebuggerHidden]
		public bool Equals(PixelOwnership other)
		{
			// A border and a non-border are never equal, even with the same owner; for non-borders
			// OtherOwner and the type flag are ignored.
			if (this.IsBorder && other.IsBorder)
			{
				return this.OtherOwner == other.OtherOwner && this.IsTypeOne == other.IsTypeOne && this.OwnerId == other.OwnerId;
			}
			else if (!this.IsBorder && !other.IsBorder)
			{
				return this.OwnerId == other.OwnerId;
			}
			else
			{
				return false;
			}
		}

		[DebuggerHidden]
		public static bool operator ==(PixelOwnership first, PixelOwnership second)
		{
			return first.Equals(second);
		}

		[DebuggerHidden]
		public static bool operator !=(PixelOwnership first, PixelOwnership second)
		{
			return !(first.Equals(second));
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// Non-borders hash by owner alone, as Equals ignores their other fields.
			if (!this.IsBorder)
				return this.OwnerId.GetHashCode();
			return this.OwnerId.GetHashCode() ^ this.data.GetHashCode() ^ this.OtherOwner.GetHashCode();
		}
		#endregion

		#region CompareTo Methods
		/// <summary>
		/// Sort order is owner id first, then non-borders before borders, then other owner, then
		/// type zero before type one.
		/// </summary>
		public int CompareTo(PixelOwnership other)
		{
			// owner has a priority order for comparing
			if (this.OwnerId != other.OwnerId)
			{
				return this.OwnerId.CompareTo(other.OwnerId);
			}
			// second priority order, is this a border, not a border
			else if (!this.IsBorder && other.IsBorder)
			{
				return -1;
			}
			else if (this.IsBorder && !other.IsBorder)
			{
				return 1;
			}
			else if (this.OtherOwner != other.OtherOwner)
			{
				// third priority order, the other owner
				return this.OtherOwner.CompareTo(other.OtherOwner);
			}
			else if (this.IsTypeOne && !other.IsTypeOne)
			{
				return 1;
			}
			else if (!this.IsTypeOne && other.IsTypeOne)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}

		// these wrappers are for ease
		public static bool operator >(PixelOwnership first, PixelOwnership second)
		{
			return first.CompareTo(second) > 0;
		}

		public static bool operator <(PixelOwnership first, PixelOwnership second)
		{
			return first.CompareTo(second) < 0;
		}

		public static bool operator >=(PixelOwnership first, PixelOwnership second)
		{
			return first.CompareTo(second) >= 0;
		}

		public static bool operator <=(PixelOwnership first, PixelOwnership second)
		{
			return first.CompareTo(second) <= 0;
		}
		#endregion

		#region To Byte/Ushort Methods
		/// <summary>
		/// New-way border layout: bit 15 marks the last item, bit 14 marks a border, bits 8 and up
		/// hold the position plus 4, bits 1 and up the adjacency index, and bit 0 the type.
		/// Example: position 2, index 3, type one, not last gives 0x4000 | 6 &lt;&lt; 8 | 3
		/// &lt;&lt; 1 | 1 = 0x4607.
		/// </summary>
		public ushort ToUshortNewWay(int ownerPos, bool isLast)
		{
			if (this.IsBorder)
			{
				// the position is offset by 4
				int pos = ownerPos + 4;

				// get the index of the other owner in this owner's adjacent list
				int typeId = Global.AdjacentTable[this.OwnerId].IndexOf(this.OtherOwner);

				// this IS a border, but the other owner is not adjacent. Default to a plain owner value.
				if (typeId == -1)
				{
					// This changes only this copy of the struct, since a struct method runs on its
					// own value; the recursive call then takes the plain-owner branch.
					this.IsBorder = false;
					return this.ToUshortNewWay(0, isLast);
				}

				// this is a border
				int number = 0x4000;

				// this is the border type
				if (this.IsTypeOne)
				{
					number |= 0x0001;
				}

				// the position
				number |= (pos << 8);

				// and the adjacent owner index
				number |= (typeId << 1);

				// set the flag if it is the last item in the array
				if (isLast)
				{
					number |= 0x8000;
				}

				return (ushort)number;
			}
			else
			{
				if (isLast)
				{
					// A plain owner gets only the last-item flag, so the owner id has to fit in 15
					// bits or it collides with that flag.
					return (ushort)(this.OwnerId | 0x8000);
				}
				else
				{
					return (ushort)(this.OwnerId);
				}
			}
		}

		/// <summary>
		/// Old-way border layout shifts the position by 9 instead of 8 and has no 0x4000 border
		/// bit.
		/// </summary>
		public ushort ToUshortOldWay(int ownerPos, bool isLast)
		{
			if (this.IsBorder)
			{
				// the position is offset by 4
				int pos = ownerPos + 4;

				// get the index of the other owner in this owner's adjacent list
				int typeId = Global.AdjacentTable[this.OwnerId].IndexOf(this.OtherOwner);

				// this IS a border, but the other owner is not adjacent. Default to a plain owner value.
				if (typeId == -1)
				{
					this.IsBorder = false;
					return this.ToUshortOldWay(0, isLast);
				}

				int number = 0;

				// this is the border type
				if (this.IsTypeOne)
				{
					number |= 0x0001;
				}

				// the position
				number |= (pos << 9);

				// and the adjacent owner index
				number |= (typeId << 1);

				// 480 is 0x1E0 and sets bits 5 to 8 on every border value, so large adjacency
				// indexes or a low position bit merge with it.
				number |= 480;

				// set the flag if it is the last item in the array
				if (isLast)
				{
					number |= 0x8000;
				}

				return (ushort)number;
			}
			else
			{
				if (isLast)
				{
					return (ushort)(this.OwnerId | 0x8000);
				}
				else
				{
					return (ushort)(this.OwnerId);
				}
			}
		}
		#endregion

		#region Read/Write methods
		[DebuggerHidden]
		public void Write(IStreamWriter stream)
		{
			stream.WriteUInt16(this.OwnerId);
			stream.WriteByte((byte)this.data);
			stream.WriteUInt16(this.OtherOwner);
		}

		[DebuggerHidden]
		public static PixelOwnership Read(IStreamReader stream)
		{
			unsafe
			{
				// This reinterprets the five raw bytes as the struct, so the byte order on disk
				// must match what Write produced on this machine.
				fixed (byte* start = &stream.ReadBytes(PixelOwnership.Length)[0])
				{
					return *((PixelOwnership*)start);
				}
			}
		}
		#endregion

		public override string ToString()
		{
			if (this.IsBorder)
			{
				return "Id: " + this.OwnerId.ToString(System.Globalization.NumberFormatInfo.CurrentInfo) + " Type: " + (this.IsTypeOne ? 1 : 0) + " other: " + this.OtherOwner.ToString(System.Globalization.NumberFormatInfo.CurrentInfo);
			}
			else
			{
				return "Id: " + this.OwnerId.ToString(System.Globalization.NumberFormatInfo.CurrentInfo);
			}
		}
	}
}
