using System;

namespace CoreLib.Compiliation.Garrolia
{
    class GarroliaTypes
    {
    }

    /// <summary>
    /// Exceptions related to the Garrolia programming language compilation
    /// </summary>
    public class GarroliaException : Exception
    {
        /// <summary>
        /// Sets no message, so the default Exception message applies.
        /// </summary>
        public GarroliaException()
        {
        }
    }
}
