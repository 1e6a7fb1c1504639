using System.Runtime.InteropServices;

namespace CoreLib.Interop.Win32
{
	/// <summary>
	/// Sequential layout keeps the six four-byte floats in declared order for Win32 interop.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct XFORM
	{
		public float eM11;
		public float eM12;
		public float eM21;
		public float eM22;
		public float eDx;
		public float eDy;
	}
}
