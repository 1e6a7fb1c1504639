using System.Runtime.InteropServices;

namespace CoreLib.Interop.Win32
{
	/// <summary>
	/// Sequential layout keeps the six doubles in declared order for Win32 interop.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct XFORM
	{
		public double eM11;
		public double eM12;
		public double eM21;
		public double eM22;
		public double eDx;
		public double eDy;
	}
}
