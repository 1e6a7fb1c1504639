/*
 * Models a square quadtree node over map pixels: a node at Level n covers Shift = 2^n pixels per
 * side from (xCoordinate, yCoordinate), and TopParent expects the root to be a MapBlock. Childless
 * nodes carry an owner and a 6-bit grayscale value. Point lookups climb to the root block, then
 * search it and its right, lower and lower-right blocks, wrapping horizontally. The Append methods
 * walk children depth-first in slot order 0 to 3, the same order MapBlock decodes nodes, so the
 * lists they build line up with its packed data.
 */
using System;
using System.Collections.Generic;

namespace MapUtility
{
    public class Leaf : IEquatable<Leaf>
    {
        protected Leaf parent;

        public byte Level { get; private set; }

        public PixelOwnership OwnerId { get; set; }

        public byte GrayscaleColor { get; set; }

        /// <summary>
        /// Scales the 6-bit color to 0 to 252; 63 &lt;&lt; 2 = 252.
        /// </summary>
        public byte DeepGrayscaleColor { get { return (byte)(GrayscaleColor << 2); } }
        public int Shift { get { return (1 << Level); } }

        public ushort xCoordinate { get; private set; }

        public ushort yCoordinate { get; private set; }

        public bool HasChildren { get { return Children != null; } }

        public Leaf[] Children;

        /// <summary>
        /// Slots: 3 top-left, 2 top-right, 1 bottom-left, 0 bottom-right, matching the offsets the
        /// child constructor applies per position.
        /// </summary>
        public Leaf TopLeftChild { get { return Children == null ? null : Children[3]; } }
        public Leaf BottomLeftChild { get { return Children == null ? null : Children[1]; } }
        public Leaf TopRightChild { get { return Children == null ? null : Children[2]; } }
        public Leaf BottomRightChild { get { return Children == null ? null : Children[0]; } }

        /// <summary>
        /// Fills the first empty slot, so a child's slot matches its position only when children
        /// are added in order 0 to 3; a fifth child is dropped.
        /// </summary>
        public void AddChild(Leaf child)
        {
            if (Children == null) Children = new Leaf[4];
            for (int i = 0; i < 4; i++)
                if (Children[i] == null)
                {
                    Children[i] = child;
                    return;
                }
        }

        /// <summary>
        /// Needs all four slots filled whenever any child exists.
        /// </summary>
        public void SetAllOwners(PixelOwnership value)
        {
            OwnerId = value;
            if (HasChildren)
                for (int i = 0; i < 4; i++)
                    Children[i].SetAllOwners(value);
        }

        /// <summary>
        /// parent must not be null. The child's Shift is half the parent's; positions 0 and 1 move
        /// down by it, 0 and 2 move right. Example: a level 5 parent at (32, 0) gives position 0 a
        /// level 4 child at (48, 16).
        /// </summary>
        public Leaf(Leaf parent, int position)
        {

            this.parent = parent;
            Level = (byte)(parent.Level - 1);
            xCoordinate = parent.xCoordinate;
            yCoordinate = parent.yCoordinate;
            if (position == 0 || position == 1)
                yCoordinate += (byte)Shift;
            if (position == 0 || position == 2)
                xCoordinate += (byte)Shift;
        }

        protected Leaf(byte level, ushort xPos, ushort yPos)
        {
            Level = level;
            xCoordinate = xPos;
            yCoordinate = yPos;
        }

        /// <summary>
        /// Throws InvalidCastException if the root is not a MapBlock.
        /// </summary>
        public MapBlock TopParent { get { var block = this; while (block.parent != null) block = block.parent; return (MapBlock)block; } }

        public override string ToString()
        {
            return String.Format("Level={0} OwnerId={1} GrayscaleColor={2} HasChildren={3} X={4} Y={5}", Level, OwnerId, GrayscaleColor, HasChildren ? "T" : "F", ((int)xCoordinate).ToString(), ((int)yCoordinate).ToString());
        }

        public Leaf RightNeighbor { get { return FindCoordinates(xCoordinate + Shift, yCoordinate); } }

        public Leaf BottomNeighbor { get { return FindCoordinates(xCoordinate, yCoordinate + Shift); } }

        public Leaf BottomRightNeighbor { get { return FindCoordinates(xCoordinate + Shift, yCoordinate + Shift); } }

        Leaf FindSolutionWayOne(int x, int y, int rightX, int? bottomY, MapBlock same)
        {
            var check = new Predicate<Leaf>(l => 
                l.xCoordinate <= x && l.xCoordinate >= (x + l.Shift) && 
                l.yCoordinate <= y && !(l.yCoordinate < (y + l.Shift))
            );
            var leaf = same.FindLeaf(check);
            if (leaf != null)
                return leaf;
            leaf = same.WholeMap[rightX, same.Y].FindLeaf(check);
            if (leaf != null)
                return leaf;
            if (bottomY != null)
            {
                leaf = same.WholeMap[same.X, bottomY.Value].FindLeaf(check);
                if (leaf != null)
                    return leaf;
                leaf = same.WholeMap[rightX, bottomY.Value].FindLeaf(check);
                if (leaf != null)
                    return leaf;
            }
            return null;
        }


        Leaf FindSolutionWayTwo(int x, int y, int rightX, int? bottomY, MapBlock same)
        {
            var check = new Predicate<Leaf>(l => 
                l.xCoordinate >= x && 
                !(l.yCoordinate < y)
            );
            var leaf = same.FindLeaf(check);
            if (leaf != null)
                return leaf;
            leaf = same.WholeMap[rightX, same.Y].FindLeaf(check);
            if (leaf != null)
                return leaf;
            if (bottomY != null)
            {
                leaf = same.WholeMap[same.X, bottomY.Value].FindLeaf(check);
                if (leaf != null)
                    return leaf;
                leaf = same.WholeMap[rightX, bottomY.Value].FindLeaf(check);
                if (leaf != null)
                    return leaf;
            }
            return null;
        }

        /// <summary>
        /// Checks the block itself, then its right neighbor in the same row, then, if a row exists
        /// below, the blocks below and below-right; the first childless match wins. A block with no
        /// decoded children is tested as one leaf.
        /// </summary>
        Leaf FindSolution(int x, int y, int rightX, int? bottomY, MapBlock same, Predicate<Leaf> check)
        {
            var leaf = same.FindLeaf(check);
            if (leaf != null)
                return leaf;
            leaf = same.WholeMap[rightX, same.Y].FindLeaf(check);
            if (leaf != null)
                return leaf;
            if (bottomY != null)
            {
                leaf = same.WholeMap[same.X, bottomY.Value].FindLeaf(check);
                if (leaf != null)
                    return leaf;
                leaf = same.WholeMap[rightX, bottomY.Value].FindLeaf(check);
                if (leaf != null)
                    return leaf;
            }
            return null;
        }

        /// <summary>
        /// y past the bottom edge returns null, while x past the right edge wraps once: with a map
        /// 320 pixels wide, x = 325 becomes 5, in column 0, which rightX reaches from the last
        /// column.
        /// </summary>
        public Leaf FindCoordinates(int x, int y)
        {
            var block = TopParent;
            if (y >= block.WholeMap.Height * Global.BlockHeight)
                return null;
            if (x >= block.WholeMap.Width * Global.BlockWidth)
                x -= block.WholeMap.Width * Global.BlockWidth;
            var rightX = (block.X + 1 < block.WholeMap.Width ? block.X + 1 : 0);
            var bottomY = (block.Y + 1 < block.WholeMap.Height ? block.Y + 1: (int?)null);

            // Matches the leaf whose inclusive span xCoordinate to xCoordinate + Shift - 1
            // contains x, and likewise for y.
            return FindSolution(x, y, rightX, bottomY, block, l => l.xCoordinate <= x
                && l.xCoordinate + l.Shift - 1 >= x
                && l.yCoordinate <= y
                && !(l.yCoordinate + l.Shift - 1 < y)
            );
        }

        /// <summary>
        /// Pre-order: the node itself, then children 0 to 3.
        /// </summary>
        public void DoAction(Action<Leaf> action)
        {
            action(this);
            if (HasChildren)
                for (int i = 0; i < 4; i++)
                    Children[i].DoAction(action);
        }

        /// <summary>
        /// Only childless nodes are tested; slots are searched from 3 down, so top-left before
        /// top-right, bottom-left, bottom-right.
        /// </summary>
        public Leaf FindLeaf(Predicate<Leaf> comparison)
        {
            if (!HasChildren && comparison(this))
                return this;
            if (HasChildren)
            {
                for (int i = 3; i > -1; i--)
                {
                    var found = Children[i].FindLeaf(comparison);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        /// <summary>
        /// One bit per node in pre-order. Level 1 nodes stop recursing because their level 0
        /// children never split and carry no bit, as in decoding.
        /// </summary>
        protected void AppendNumbers(List<bool> source)
        {
            source.Add(HasChildren);
            if (HasChildren && Level > 1)
                for (int i = 0; i < 4; i++)
                    Children[i].AppendNumbers(source);
        }

        /// <summary>
        /// Adds one value per childless node: its owner's index in provinces, or -1 if absent.
        /// </summary>
        protected void AppendOwnerIdInfo(List<PixelOwnership> provinces, List<int> toAdd)
        {
            if (HasChildren)
            {
                for (int i = 0; i < 4; i++)
                {
                    Children[i].AppendOwnerIdInfo(provinces, toAdd);
                }
            }
            else
                toAdd.Add(provinces.IndexOf(OwnerId));
        }

        protected void AppendColorInfo(List<byte> toAdd)
        {
            if (HasChildren)
            {
                for (int i = 0; i < 4; i++)
                {
                    Children[i].AppendColorInfo(toAdd);
                }
            }
            else
                toAdd.Add(GrayscaleColor);
        }

        /// <summary>
        /// Compares shape and leaf values only; coordinates are ignored, so equal subtrees at
        /// different places are equal. other must not be null.
        /// </summary>
        public bool Equals(Leaf other)
        {
            if (HasChildren && other.HasChildren)
            {
                for (int i = 0; i < 4; i++)
                    if (!Children[i].Equals(other.Children[i]))
                        return false;
                return true;
            }
            else if (!HasChildren && !other.HasChildren)
            {
                if (Level == other.Level && OwnerId == other.OwnerId && GrayscaleColor == other.GrayscaleColor)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
    }
}
