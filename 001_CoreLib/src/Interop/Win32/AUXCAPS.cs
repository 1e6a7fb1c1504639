using System;
using System.Runtime.InteropServices;

namespace CoreLib.Interop.Win32
{
	public struct AUXCAPS
	{ // typedef struct structure describing basic capabilities of an auxiliary audio device
		#region Properties
		public Int16 wMid;
		public Int16 wPid;
		public Int32 vDriverVersion;
		/// <summary>
		/// Marshaled inline as a fixed 32-character buffer, so longer names are cut off.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string szPname;
		public Int16 wTechnology;
		public Int32 dwSupport;
		#endregion //Properties
	}
}
