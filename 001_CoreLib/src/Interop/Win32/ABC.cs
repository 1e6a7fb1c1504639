/*
 * The GDI A, B and C character widths as three ints.
 */
namespace CoreLib.Interop.Win32
{
	public struct ABC
	{
		#region Properties
		public int abcA;
		public int abcB;
		public int abcC;
		#endregion //Properties
	}
}
