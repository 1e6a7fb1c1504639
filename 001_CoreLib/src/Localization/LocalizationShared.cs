/*
 * Holds the relative folder path for localization files, ending in a backslash.
 */
namespace CoreLib.Localization
{
	public static class LocalizationShared
	{
		public const string BasePath = "localization\\";
	}
}
