/*
 * Themed text drawing options mirroring the native DTTOPTS, with OFFSET as the shadow point.
 */
using System;

namespace CoreLib.Interop.Vista
{
	public struct DTTOPTS
	{
		#region Properties

		public int dwSize;
		public int dwFlags;
		public int crText;
		public int crBorder;
		public int crShadow;
		public int iTextShadowType;
		public OFFSET ptShadowOffset;
		public int iBorderSize;
		public int iFontPropId;
		public int iColorPropId;
		public int iStateId;
		/// <summary>
		/// Default marshalling turns this bool into a four-byte Win32 BOOL.
		/// </summary>
		public bool fApplyOverlay;
		public int iGlowSize;
		public int pfnDrawTextCallback;
		public IntPtr lParam;

		#endregion //Properties
	}
}
