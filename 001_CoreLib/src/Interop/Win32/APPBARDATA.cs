using System;

namespace CoreLib.Interop.Win32
{
	/// <summary>
	/// Provides the interop structure for the AppBar.
	/// </summary>
	public struct APPBARDATA
	{
		#region Properties
		/// <summary>
		/// Expected to hold the struct size in bytes.
		/// </summary>
		public Int32 cbSize;
		public IntPtr hwnd;
		public Int32 uCallbackMessage;
		public Int32 uEdge;
		public RECT rc;
		public Int32 lParam;
		#endregion //Properties
	}
}
