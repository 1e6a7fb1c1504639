using System.Linq;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// Represents a read sequence supplement, that is used to recognize data and create TokenBase from the parsed result.
    /// </summary>
    public abstract class TokenConstructor
    {
        /// <summary>
        /// Perform the read and token construct operation. If the data doesn't match the token constraint, it returns false, and returns token as null. If the constructor matches the data, it returns the built token as the output variable and moves the position forward.
        /// </summary>
        /// <param name="source">Source data to be read.</param>
        /// <param name="nextPos">The unread position of the data.</param>
        /// <param name="token">The result of the read operation. It is null if the method returns false.</param>
        /// <returns>Returns false if the token cannot be parsed.</returns>
        public abstract bool ReadToken(string source, ref int nextPos, out IToken token);
    }
}
