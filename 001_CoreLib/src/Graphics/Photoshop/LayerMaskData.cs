/*
 * Reads one layer mask record from a big-endian stream: a 4-byte size, then, if the size is not
 * zero, the mask rectangle, the default color and the flags.
 */
using CoreLib.Io;

namespace CoreLib.Graphics.Photoshop
{
    public struct LayerMaskData
    {
        public bool HasMask { get; set; }
        public int Top { get; set; }
        public int Left { get; set; }
        public int Bottom { get; set; }
        public int Right { get; set; }
        public byte DefaultColor { get; set; }

        public LayerMaskFlags Flags { get; set; }

        public LayerMaskData(ByteReader stream)
            : this()
        {
            int size = stream.ReadInt32BigEndian();
            // A size of 0 means no mask. Only the size is read, and every property keeps its
            // default, with HasMask false.
            if (size != 0)
            {
                HasMask = true;
                Top = stream.ReadInt32BigEndian();
                Left = stream.ReadInt32BigEndian();
                Bottom = stream.ReadInt32BigEndian();
                Right = stream.ReadInt32BigEndian();
                DefaultColor = stream.ReadByte();

                // Flags is the last of the 18 bytes read: four 4-byte bounds plus two single
                // bytes. For example, a size of 20 leaves 2 bytes to skip.
                Flags = (LayerMaskFlags)stream.ReadByte();
                // Skips the rest of the record after the 18 bytes read, so the stream ends at its
                // end.
                stream.Position += size - 18;
            }
        }
    }
}
