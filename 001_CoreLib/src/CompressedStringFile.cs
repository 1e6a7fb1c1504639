namespace CoreLib
{
	/// <summary>
	/// "Compressed" string file meant to make indexing easier.
	/// </summary>
	public class CompressedStringFile
	{
	}
}
