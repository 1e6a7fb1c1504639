namespace CoreLib.Interop.Win32
{
	public struct ABCFLOAT
	{
		#region Properties
		/// <summary>
		/// Stored as double here.
		/// </summary>
		public double abcfA;
		public double abcfB;
		public double abcfC;
		#endregion //Properties
	}
}
