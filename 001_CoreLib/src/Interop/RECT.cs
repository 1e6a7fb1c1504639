using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CoreLib.Interop
{
    /* From WinUser.h
    #ifndef NORECT
    typedef struct tagRECT
    {
        LONG    left;
        LONG    top;
        LONG    right;
        LONG    bottom;
    } RECT, *PRECT;
    */

    /// <summary>
    /// The RECT structure defines a bounding rectangle.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct RECT
    {
        /// <summary>
        /// The fields are laid out at 0, 4, 8 and 12 so the struct matches the 16-byte native RECT.
        /// </summary>
        [FieldOffset(0)]
        public int Left;
        [FieldOffset(4)]
        public int Top;
        [FieldOffset(8)]
        public int Right;
        [FieldOffset(12)]
        public int Bottom;

        [DebuggerHidden]
        public RECT(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
