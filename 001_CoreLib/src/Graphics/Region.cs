using System;
using System.Drawing;
using System.Collections.Generic;

namespace CoreLib.Graphics
{
    /// <summary>
    /// Represents a arbitrarily-shaped region in a 2-dimensional space.
    /// </summary>
    public sealed class Region : ICloneable<Region>, ICloneable
    {
        public Rectangle Bounds
        {
            [System.Diagnostics.DebuggerHidden]
            get { return bounds; }
        }
        List<Point> data;
        [ThreadStatic]
        static Point tester;
        Rectangle bounds;
        bool sorted;

        [System.Diagnostics.DebuggerHidden]
        public Region()
        {
            data = new List<Point>();
            // The inverted bounds make sure that the first added point replaces the starting left
            // and top values.
            bounds = Rectangle.FromLTRB(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);
        }
        /// <summary>
        /// Initializes a Region using the specified intial area size
        /// </summary>
        /// <param name="estimatedArea">The intial estimated area to reserve</param>
        [System.Diagnostics.DebuggerHidden]
        public Region(int estimatedArea)
        {
            data = new List<Point>(estimatedArea);
            bounds = Rectangle.FromLTRB(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);
        }

        [System.Diagnostics.DebuggerHidden]
        public void Add(int x, int y)
        {
            // tester is a per-thread scratch value, so Add and HitTest do not allocate a new Point
            // on every call.
            tester.X = x;
            tester.Y = y;
            // The linear Contains check keeps points unique, which Area and OverlapsWith depend
            // on. Each Add therefore costs O(n).
            if (!data.Contains(tester))
            {
                data.Add(tester);
                UpdateBounds(tester);
                sorted = false;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        public void FastAdd(int x, int y)
        {
            // Skips both the duplicate check and the bounds update. Duplicates then inflate Area,
            // and Bounds stays stale until Sort runs.
            data.Add(new Point(x, y));
            sorted = false;
        }

        [System.Diagnostics.DebuggerHidden]
        public void Add(Point p)
        {
            if (!data.Contains(p))
            {
                data.Add(p);
                UpdateBounds(p);
                sorted = false;
            }
        }
        /// <summary>
        /// Right and Bottom are exclusive, so a point lying on them still counts as greater only
        /// when it is beyond X + Width. A single point at (5,5) gives Width 0 and Height 0.
        /// </summary>
        void UpdateBounds(Point newPoint)
        {
            // Right and Bottom are kept where they are when Left or Top moves.
            int right = bounds.Right, bottom = bounds.Bottom;
            if (newPoint.X < bounds.Left)
                bounds.X = newPoint.X;
            if (newPoint.X > right)
                right = newPoint.X;
            if (newPoint.Y < bounds.Top)
                bounds.Y = newPoint.Y;
            if (newPoint.Y > bottom)
                bottom = newPoint.Y;
            bounds.Width = right - bounds.X;
            bounds.Height = bottom - bounds.Y;
        }

        /// <summary>
        /// The current area of thie region
        /// </summary>
        public int Area
        {
            [System.Diagnostics.DebuggerHidden]
            get { return data.Count; }
        }

        [System.Diagnostics.DebuggerHidden]
        public static Region operator +(Region a, Region b)
        {
            Region ret = new Region(a.Area + b.Area);
            foreach (Point p in a.data)
                ret.Add(p);
            foreach (Point p in b.data)
                ret.Add(p);
            return ret;
        }

        [System.Diagnostics.DebuggerHidden]
        public void Add(Region toAdd)
        {
            foreach (Point p in toAdd.data)
                Add(p);
        }

        [System.Diagnostics.DebuggerHidden]
        public bool HitTest(int x, int y)
        {
            tester.X = x;
            tester.Y = y;
            // The binary search is valid only while the list order matches comparer. Any Add
            // clears sorted.
            if (sorted)
                return (data.BinarySearch(tester, comparer) >= 0);
            else
                return data.Contains(tester);
        }
        /// <summary>
        /// Tests to see if r overlaps this Region
        /// </summary>
        /// <param name="r">The Region to check against</param>
        [System.Diagnostics.DebuggerHidden]
        public bool OverlapsWith(Region r)
        {
            // The union drops shared points, so any overlap makes the union's Area smaller than
            // the sum of the two areas. With 4 and 3 points sharing 1, the union has 6, which is
            // less than 7.
            return (this + r).Area < (this.Area + r.Area);
        }
        /// <summary>
        /// Returns true if this region is adjacent to (but do not overlap) another region.
        /// </summary>
        public bool IsAdjacentTo(Region other)
        {
            // Sort makes HitTest use a binary search and recomputes Bounds. It reorders both
            // regions as a side effect.
            this.Sort();
            other.Sort();
            // Each box is grown by 2 on every side, so regions that are 1 pixel apart still
            // produce an intersection to search.
            Rectangle c1 = new Rectangle(this.Bounds.X - 2, this.Bounds.Y - 2, this.Bounds.Width + 4, this.Bounds.Height + 4),
                c2 = new Rectangle(other.Bounds.X - 2, other.Bounds.Y - 2, other.Bounds.Width + 4, other.Bounds.Height + 4);
            Rectangle intersect = Rectangle.Intersect(c1, c2);
            if (intersect == Rectangle.Empty)
            {
                return false;
            }
            else
            {
                // Iterating the smaller region and looking points up in the larger keeps the
                // number of HitTest calls down.
                Region small = (this.Area < other.Area) ? this : other, big = (small == this) ? other : this;
                foreach (Point p in small.data)
                {
                    if (!intersect.Contains(p))
                        continue;
                    // The final same-point test also returns true for regions that overlap.
                    if (big.HitTest(p.X + 1, p.Y) ||
                        big.HitTest(p.X - 1, p.Y) ||
                        big.HitTest(p.X, p.Y + 1) ||
                        big.HitTest(p.X, p.Y - 1) ||
                        big.HitTest(p.X, p.Y))
                        return true;
                }
                return false;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        public Region Clone()
        {
            // Copies the points and the bounds directly; the clone's sorted flag is false.
            Region ret = new Region(this.data.Count);
            foreach (Point item in data)
                ret.data.Add(item);
            ret.bounds = bounds;
            return ret;
        }
        [System.Diagnostics.DebuggerHidden]
        object ICloneable.Clone()
        {
            return Clone();
        }

        static Comparisons comparer = new Comparisons();
        public void Sort()
        {
            // An empty region keeps its empty bounds.
            if (sorted || data.Count == 0)
                return;
            sorted = true;
            data.Sort(comparer);
            // Sort orders points by comparer and reads the X extent from the first and last
            // element; this holds only if comparer orders by X first.
            bounds = Rectangle.FromLTRB(data[0].X, 1, data[data.Count - 1].X, 1);
            int buffer1 = int.MaxValue;
            int buffer2 = int.MinValue;
            foreach (Point item in data)
            {
                if (item.Y > buffer2)
                    buffer2 = item.Y;
                if (item.Y < buffer1)
                    buffer1 = item.Y;
            }
            bounds.Y = buffer1;
            bounds.Height = buffer2 - buffer1;
        }
    }
}
