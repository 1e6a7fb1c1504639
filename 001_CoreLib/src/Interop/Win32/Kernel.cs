using System;

namespace CoreLib.Interop.Win32
{
    public static class Kernel
    {
        /// <summary>
        /// Copies length bytes from source to destination, in managed code.
        /// </summary>
        public static unsafe void CopyMemory(IntPtr destination, IntPtr source, int length)
        {
            Buffer.MemoryCopy(source.ToPointer(), destination.ToPointer(), length, length);
        }
    }
}
