using System.Collections.Generic;
using System.Drawing;

namespace CoreLib
{
    /// <summary>
    /// Orders points by X, then by Y.
    /// </summary>
    public sealed class Comparisons : IComparer<Point>
    {
        public int Compare(Point first, Point second)
        {
            if (first.X != second.X)
                return first.X.CompareTo(second.X);
            return first.Y.CompareTo(second.Y);
        }
    }
}
