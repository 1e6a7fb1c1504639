/*
 * Shared constants: the export folder name and the product display name.
 */
namespace MapUtility
{
    public static class Shared
    {
        public const string ExportedMapsDirectory = "exported maps";        
        public const string ProductName = "MapExtractor";
    }
}
