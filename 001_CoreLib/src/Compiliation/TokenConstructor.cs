namespace CoreLib.Compiliation
{
	/// <summary>
	/// Base class for all token constructors.
	/// </summary>
	public abstract class TokenConstructor
	{
		/// <summary>
		/// Reads a token from the <paramref name="source"/>, starting at <paramref name="nextPos"/>
		/// and setting it to the index of the first character after the read.
		/// </summary>
		/// <param name="source">The string to read from</param>
		/// <param name="nextPos">Starting position for the read</param>
		/// <param name="token">Output token, will be entirely defined if this function returns true</param>
		/// <returns>Whether the read was successful</returns>
		public abstract bool ReadToken(string source, ref int nextPos, out IToken token);
	}
}
