namespace CoreLib
{
	/// <summary>
	/// Change a string's formatting, like a really advanced word find+replace
	/// </summary>
    public class FormatChanges
    {
        /// <summary>
        /// Has an empty body; calling it has no effect.
        /// </summary>
        public void GetFormatting()
        {
            
        }
    }
}
