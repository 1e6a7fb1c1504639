/*
 * Header of a Windows access control list; Sbz1 and Sbz2 are reserved.
 */
using System;

namespace CoreLib.Interop.Win32
{
	public struct ACL
	{
		#region Properties
		public byte AclRevision;
		public byte Sbz1;
		public Int16 AclSize;
		public Int16 AceCount;
		public Int16 Sbz2;
		#endregion //Properties
	}
}
