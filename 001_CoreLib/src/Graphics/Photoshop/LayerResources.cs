/*
 * Collects layer resource entries after a four-byte field, reading blocks for as long as each one
 * starts with the "8BIM" signature.
 */
using System.Collections.Generic;
using CoreLib.Io;

namespace CoreLib.Graphics.Photoshop
{
    public sealed class LayerResources
    {
        List<LayerResource> resources = new List<LayerResource>();

        public LayerResources(ByteReader stream)
        {
            stream.SkipFourBytes();

            while (true)
            {
                string key = stream.ReadPascalString(4);
                if(key != "8BIM")
                {
                    // Rewinds the four key bytes so the next reader starts at the non-matching
                    // data.
                    stream.Position -= 4;
                    return;
                }
                resources.Add(LayerResource.MakeResource(stream));
            }
        }
    }
}
