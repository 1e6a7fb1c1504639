/*
 * Returns the size that a value reports through its DataSize property.
 */
using System;

namespace CoreLib
{
    [Obsolete("Bad")]
    public static class MarshalEx
    {
        public static int SizeOf(IDefinedSize value)
        {
            return value.DataSize;
        }
    }
}
