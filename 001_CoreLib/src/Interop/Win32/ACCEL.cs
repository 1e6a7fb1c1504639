/*
 * Keyboard accelerator entry: flag byte, key code, command identifier.
 */
using System;

namespace CoreLib.Interop.Win32
{
	public struct ACCEL
	{
		#region Properties
		public byte fVirt;
		public Int16 key;
		public Int16 cmd;
		#endregion //Properties
	}
}
