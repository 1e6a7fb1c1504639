/*
 * Managed layouts of GDI bitmap structures: BITMAPINFO pairs a BITMAPINFOHEADER with one RGBQUAD
 * colour entry, and OFFSET holds an x,y point.
 */
namespace CoreLib.Interop
{
	public struct OFFSET
	{
		#region Properties

		public int x;
		public int y;

		#endregion //Properties
	}

	public struct RGBQUAD
	{
		#region Properties
		/// <summary>
		/// Blue comes first, matching the byte order of the native RGBQUAD.
		/// </summary>
		public byte rgbBlue;
		public byte rgbGreen;
		public byte rgbRed;
		public byte rgbReserved;
		#endregion //Properties
	}

	public struct BITMAPINFO
	{
		#region Properties

		public BITMAPINFOHEADER bmiHeader;
		public RGBQUAD bmiColors;

		#endregion //Properties
	}

	public struct BITMAPINFOHEADER
	{
		#region Properties

		public int biSize;
		public int biWidth;
		public int biHeight;
		public short biPlanes;
		public short biBitCount;
		public int biCompression;
		public int biSizeImage;
		public int biXPelsPerMeter;
		public int biYPelsPerMeter;
		public int biClrUsed;
		public int biClrImportant;

		#endregion //Properties
	}
}
