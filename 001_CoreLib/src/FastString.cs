namespace CoreLib
{
    public static class FastString
    {
        /// <summary>
        /// Returns the string without the given characters at either end; with none given, without white space.
        /// </summary>
        public static string ChangeTrim(this string s, params char[] trimChars)
        {
            return s.Trim(trimChars);
        }
    }
}
