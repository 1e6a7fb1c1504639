/*
 * Result codes for file operations: success, a missing file, or any other failure.
 */
namespace CoreLib.Io
{
	public enum FileError
	{
		Success,
		FileNotFound,
		UnknownError
	}
}
