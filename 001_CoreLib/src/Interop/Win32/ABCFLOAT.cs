namespace CoreLib.Interop.Win32
{
	public struct ABCFLOAT
	{
		#region Properties
		/// <summary>
		/// Four-byte floats, as the native structure holds them.
		/// </summary>
		public float abcfA;
		public float abcfB;
		public float abcfC;
		#endregion //Properties
	}
}
