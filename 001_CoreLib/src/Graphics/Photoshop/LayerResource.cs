/*
 * Reads layer resource blocks: a key chooses the handler, and each handler consumes its own
 * length-prefixed data so the stream lands on the next block.
 */
using CoreLib.Io;

namespace CoreLib.Graphics.Photoshop
{
    public abstract class LayerResource
    {
        public abstract string Key { get; }

        /// <summary>
        /// Unknown keys return null after their data is skipped, so the list can hold null
        /// entries.
        /// </summary>
        public static LayerResource MakeResource(ByteReader stream)
        {
            string key = stream.ReadPascalString(4);

            switch (key)
            {
                case Patterns.ResourceKey: return new Patterns(stream);
                default:
                    // The length is a big-endian 32-bit count of the data bytes that follow it, so
                    // skipping it lands on the next block.
                    stream.Position += stream.ReadInt32BigEndian();
                    return null;
            }
        }
    }

    public sealed class Patterns : LayerResource
    {
        public const string ResourceKey = "Patt";
        public override string Key { get { return ResourceKey; } }
        
        public string Name;
        public string Id;
        public string PaletteForXml;
        public string ImageData;

        public Patterns(ByteReader stream)
        {
            // Rejects a negative length, or one whose end would overflow the int position, before
            // skipping the data.
            int size = stream.ReadInt32BigEndian();
            if (size < 0 || size > int.MaxValue - stream.Position)
                throw new System.IO.InvalidDataException("Invalid resource length.");

            stream.Position += size;
        }
    }
}
