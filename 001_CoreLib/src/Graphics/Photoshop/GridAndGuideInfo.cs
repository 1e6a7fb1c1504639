/*
 * Reads and writes the Photoshop image resource 0x0408, which holds grid cycles and a list of
 * guides, with every integer big-endian. The constructor and WriteDataInternal keep the same
 * layout: a 4-byte field, two grid cycles, a guide count, then five bytes per guide. MeasureLength
 * reports the size of that body.
 */
using CoreLib.Io;
using System.Collections.Generic;

namespace CoreLib.Graphics.Photoshop
{
    public sealed class GridAndGuideInfo : Resource
    {
        public int GridCycleHoriz;
        public int GridCycleVert;
        public List<Guide> guides;

        public GridAndGuideInfo(ByteReader stream) : base(stream)
        {
            // The leading 4-byte field is skipped on read, and WriteDataInternal always writes 1
            // there.
            stream.Position += 4;
            GridCycleHoriz = stream.ReadInt32BigEndian();
            GridCycleVert = stream.ReadInt32BigEndian();
            int guidesCount = stream.ReadInt32BigEndian();
            // With no guides the list stays null, which MeasureLength and WriteDataInternal both
            // treat as zero guides.
            if (guidesCount == 0) return;
            guides = new List<Guide>();
            for (int i = 0; i < guidesCount; i++)
            {
                // C# evaluates arguments left to right, so the location int is read before the
                // direction byte. Any direction byte other than 1 reads as DirectionIsHoriz false.
                guides.Add(new Guide(stream.ReadInt32BigEndian(), stream.ReadByte() == 1));
            }
        }

        public override int MeasureLength()
        {
            // Four 4-byte ints plus 5 bytes per guide; two guides give 16 + 10 = 26.
            return 4 * 4 + (guides != null ? 5 * guides.Count : 0);
        }

        public override void WriteDataInternal(BinaryStream stream)
        {
            stream.WriteInt32BigEndian(1);
            stream.WriteInt32BigEndian(GridCycleHoriz);
            stream.WriteInt32BigEndian(GridCycleVert);
            if (guides != null)
            {
                stream.WriteInt32BigEndian(guides.Count);
                foreach (var guide in guides)
                {
                    stream.WriteInt32BigEndian(guide.location);
                    stream.WriteBool(guide.DirectionIsHoriz);
                }
            }
            else stream.WriteInt32BigEndian(0);
        }

        public override short Id => 0x0408;
        public override string ToString() { return "Grid and guide information"; }
    }

    public struct Guide
    {
        public int location { get; set; }
        public bool DirectionIsHoriz { get; set; }

        public Guide(int location, bool directionIsHoriz)
            : this()
        {
            this.location = location;
            DirectionIsHoriz = directionIsHoriz;
        }
    }
}
