using System;
using System.Collections.Generic;
using CoreLib.Io;

namespace CoreLib.Graphics.Photoshop
{
    /// <summary>
    /// Represents the psd file format that can be imported.
    /// </summary>
    public sealed class FileReader : PsdFile
    {
        //Stream used to load the file.
        ByteReader stream;

        /// <summary>
        /// Creates a Photoshop image loader for a file.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        public FileReader(string path)
        {
            //Open the stream.
            stream = new ByteReader(path, true);

            //Get header information.
            ReadHeader();

            //Section 4: Reference data.
            int sectionLength = stream.ReadInt32BigEndian();
            // Negative lengths and lengths that would overflow Position are rejected before the
            // seek.
            if (sectionLength < 0 || sectionLength > int.MaxValue - stream.Position)
                throw new System.IO.InvalidDataException("Invalid section length.");
            stream.Position += sectionLength;

            //Section 5: Resources.
            Resources = new Resources(stream);

            //Section 6: Layers.
            Layers = new Layers(stream);

            //Section 7: Layer resources.
            LayerResources = new LayerResources(stream);

            // Saved because the stream moves after construction; the lazy loader seeks back here.
            imageDataStart = stream.Position;

            //Last section: Image data.
            MainImage = new Cached<ImageData>(() =>
            {
                //Load channels
                List<Channel> channels = new List<Channel>();
                channels.Add(new Channel(ChannelType.Red));
                channels.Add(new Channel(ChannelType.Green));
                channels.Add(new Channel(ChannelType.Blue));
                
                //Create objects
                ImageData image = null;
                ColorType type;
                // ReadHeader accepts only RGB, so the RGB case is the one reached now.
                switch (ColorMode)
                {
                    case ColorMode.GrayScale:
                        image = new ImageData<GrayscaleData>(ImageWidth, ImageHeight);
                        type = ColorType.Grayscale;
                        break;
                    case ColorMode.RGB:
                        type = ColorType.Rgb;
                        break;
                    case ColorMode.IndexedColor:
                    default:
                        type = ColorType.Argb;
                        break;
                }

                //Load image data

                stream.Position = imageDataStart;
                image = Layer.LoadImage(stream, channels, ImageWidth, ImageHeight, true, type);

                return image;
            });
        }

        void ReadHeader()
        {
            //Section 1: Header.
            stream.Position = 12;

            // Header fields are big-endian and read in file order after the seek past the first 12
            // bytes; the height comes before the width.
            NumChannels = stream.ReadInt16BigEndian();
            ImageHeight = stream.ReadInt32BigEndian();
            ImageWidth = stream.ReadInt32BigEndian();
            Depth = stream.ReadInt16BigEndian();
            ColorMode = (ColorMode)stream.ReadInt16BigEndian();

            // Any other colour mode makes the constructor throw NotSupportedException.
            if (ColorMode != ColorMode.RGB) throw new NotSupportedException("Only RGB is supported");
        }
    }
}
