/*
 * Reads a DirectDraw Surface file into an image of ArgbData pixels. FromFile opens the file and
 * checks the header size and magic number. ContinueReadDXFile then reads the rest of the header
 * and the pixel format, parses its four-character code into DDSCompressionFormat, allocates
 * mainPic and decodes blocks for DXT3 or DXT5 only. Each 4x4 block first gets its alpha pass,
 * which writes alpha with a white colour; GetColorPart then overwrites RGB and keeps that alpha.
 * Only the top-level image is decoded: depth, mipmap count and the caps fields are read and left
 * unused.
 */
using System;
using System.IO;

namespace CoreLib.Graphics.DDS
{
	public sealed class DDSFile
    {
        public const int DDSMagicNumber = 0x20534444;
        public const string FileFormatName = "DirectDraw Surface (DDS) File";
        /// <summary>
        /// The header-size field at offset 4 must equal this value, or FromFile rejects the file.
        /// </summary>
        private const int HeaderStructSize = 124;
        /// <summary>
        /// The pixel-format size field read in ContinueReadDXFile must equal this value.
        /// </summary>
        private const int PixelFormatStructSize = 32;
        
        /// <summary>
        /// Allocated in ContinueReadDXFile once the header is parsed, before any block is decoded.
        /// </summary>
        private ImageData<ArgbData> mainPic;

        #region Fields
        private string path;
        private int height, width;
        private DDSCompressionFormat format;
		#endregion

        #region Properties
        public string Path
        {
            get { return path; }
            private set { this.path = value; }
        }

        public int Height
        {
            get { return height; }
            private set { height = value; }
        }

        public int Width
        {
            get { return width; }
            private set { width = value; }
        }

        public DDSCompressionFormat CompressionFormat
        {
            get { return format; }
            private set { format = value; }
        }
        #endregion
        
        #region Constructor
        /// <summary>
        /// Private so that instances come only from FromFile, with every field filled by parsing.
        /// </summary>
        private DDSFile() {}

		public static DDSFile FromFile(String path)
		{
			DDSFile file = new DDSFile();

			file.Path = path;
            using (CoreLib.Io.BinaryStream reader = new CoreLib.Io.BinaryStream(new FileStream(path, FileMode.Open, FileAccess.Read)))
            {
                int magicNum = reader.ReadInt32();
                int headerStructSize = reader.ReadInt32();
                // The size is checked before the magic number, so a file wrong in both reports the
                // size error.
                if(headerStructSize != DDSFile.HeaderStructSize)
                    throw new CoreLib.Io.InvalidFileFormatException(FileFormatName, path, HeaderStructSize + " at offset 4", headerStructSize.ToString());

                if(magicNum == DDSFile.DDSMagicNumber)
                {
                    ContinueReadDXFile(file, reader);
                }
                else
                {
                    throw new CoreLib.Io.InvalidFileFormatException(FileFormatName, path, "A magic number", "The wrong number");
                }
            }

            return file;
		}

        /// <summary>
        /// Expects the reader positioned just after the header-size field. Every header field is
        /// read or skipped in order, because any missed read would shift all later fields and the
        /// pixel data.
        /// </summary>
        private static void ContinueReadDXFile(DDSFile file, CoreLib.Io.IStreamReader reader)
        {
            int flags = reader.ReadInt32();
            file.Height = reader.ReadInt32();
            file.Width = reader.ReadInt32();
            // The product is taken in long so that, for example, 65536 x 65536 = 2^32 fails the
            // check instead of overflowing int.
            if (file.Height <= 0 || file.Width <= 0 || (long)file.Height * file.Width > int.MaxValue)
                throw new CoreLib.Io.InvalidFileFormatException(FileFormatName, file.Path, "Positive image dimensions", file.Width + "x" + file.Height);
            int linearSize = reader.ReadInt32();
            int depth = reader.ReadInt32();
            int mipMapCount = reader.ReadInt32();


            //Reserved 1 - 11 in a 32 bit whatever
            reader.Position += 11 * 4;
            int pixelFormatSize = reader.ReadInt32();
            int pixelFormatFlags = reader.ReadInt32();
            // The four-character code is parsed by name; a code with no matching
            // DDSCompressionFormat member makes Enum.Parse throw ArgumentException.
            file.CompressionFormat = (DDSCompressionFormat)Enum.Parse(typeof(DDSCompressionFormat), reader.ReadPascalString(4));
            int RGBbitcount = reader.ReadInt32();
            int RBitMask = reader.ReadInt32();
            int GBitMask = reader.ReadInt32();
            int BBitMask = reader.ReadInt32();
            int ABitMask = reader.ReadInt32();

            if(pixelFormatSize != DDSFile.PixelFormatStructSize)
                throw new CoreLib.Io.InvalidFileFormatException(FileFormatName, file.Path, "Pixel format structure size of " + DDSFile.PixelFormatStructSize, pixelFormatSize.ToString());

            int caps = reader.ReadInt32();
            int caps2 = reader.ReadInt32();
            reader.Position += 8; //Caps3 and caps4
            reader.Position += 4; //reserved2


            // Allocated before the format test, so a file in any other format still yields an
            // image of the right size with no pixels decoded.
            file.mainPic = new ImageData<ArgbData>(file.Width, file.Height);

            if (file.CompressionFormat == DDSCompressionFormat.DXT3)
            {
                ReadDXT3Image(file.mainPic, reader);
            }
            else if (file.CompressionFormat == DDSCompressionFormat.DXT5)
            {
                ReadDXT5Image(file.mainPic, reader);
            }
        }

        //DXT3 is 4 bits of alpha data for each pixel, then 2 bits of color index for each pixel.
        private static void ReadDXT3Image(ImageData<ArgbData> image, CoreLib.Io.IStreamReader reader)
        {
            // Walks the blocks row by row, left to right. Each block uses 8 alpha bytes and then 8
            // colour bytes. A width of 6 gives blocks at x 0 and 4, and the second one is only
            // half inside the image.
            for (int i = 0; i < image.Height; i += 4)
            {
                for (int j = 0; j < image.Width; j += 4)
                {
                    DXT3ImageTransparency(image, reader, j, i);
                    GetColorPart(image, reader, j, i);
                }
            }
        }

        private static void DXT3ImageTransparency(ImageData<ArgbData> image, CoreLib.Io.IStreamReader reader, int xStart, int yStart)
        {
            for (int i = 0; i < 4; ++i)
            {
                int x = 0;
                // One 16-bit row per block line, leftmost pixel in the low nibble. The 0x0F mask
                // keeps the result correct even when the short is negative and the shift brings in
                // sign bits.
                short alphaRow = reader.ReadInt16();
                for (int j = 0; j < 4; ++j)
                {
                    int alphaDigit = (alphaRow >> x) & 0x0F;
                    x += 4;
                    // x has already advanced, so skipping a pixel past the edge keeps the
                    // following nibbles aligned.
                    if (xStart + j >= image.Width || yStart + i >= image.Height)
                        continue;
                    //Simple way to make it 8 bit, by repeating the digit
                    image[xStart + j, yStart + i] = new ArgbData((byte)(alphaDigit | (alphaDigit << 4)), 0xFF, 0xFF, 0xFF);
                }
            }
        }

        private static void GetColorPart(ImageData<ArgbData> image, CoreLib.Io.IStreamReader reader, int xStart, int yStart)
        {
            // colors[2] and colors[3] sit at one third and two thirds between the two endpoints,
            // with integer division truncating. For R0 = 255 and R1 = 0 they get R 170 and 85.
            RgbData[] colors = new RgbData[4];

            colors[0] = Read16BitColor(reader);
            colors[1] = Read16BitColor(reader);
            colors[2] = new RgbData((byte)((2 * colors[0].R + colors[1].R) / 3), (byte)((2 * colors[0].G + colors[1].G) / 3), (byte)((2 * colors[0].B + colors[1].B) / 3));
            colors[3] = new RgbData((byte)((colors[0].R + 2 * colors[1].R) / 3), (byte)((colors[0].G + 2 * colors[1].G) / 3), (byte)((colors[0].B + 2 * colors[1].B) / 3));

            AddColors(image, reader, colors, xStart, yStart);
        }

        private static void AddColors(ImageData<ArgbData> image, CoreLib.Io.IStreamReader reader, RgbData[] colors, int xStart, int yStart)
        {
            // 32 bits hold 16 two-bit indices, row by row, low bits first. The 0x03 mask makes the
            // sign of dw irrelevant.
            int dw = reader.ReadInt32();
            int x = 0;

            for (int i = 0; i < 4; ++i)
            {
                for (int j = 0; j < 4; ++j)
                {
                    int colorIndex = (dw >> x) & 0x03;
                    x += 2;
                    if (xStart + j >= image.Width || yStart + i >= image.Height)
                        continue;
                    RgbData curColor = colors[colorIndex];
                    // Keeps the alpha already written by the transparency pass, so that pass must
                    // run before GetColorPart for each block.
                    image[xStart + j, yStart + i] = new ArgbData(image[xStart + j, yStart + i].A, curColor.R, curColor.G, curColor.B);
                }
            }
        }

        private static RgbData Read16BitColor(CoreLib.Io.IStreamReader reader)
        {
            // Bits are laid out as 5 red, 6 green and 5 blue from the top; the masks undo any sign
            // extension of the short.
            short theColor = reader.ReadInt16();

            int b = theColor & 0x1F;
            int g = (theColor >> 5) & 0x3F;
            int r = (theColor >> 11) & 0x1F;

            //Convert from 5/6 bit to 8 bit
            r = (r << 3) | (r >> 2);
            // The top bits are repeated into the low bits so the full range maps to 0 through 255.
            // For example, red 31 becomes 255 and red 16 becomes 128 | 4 = 132.
            g = (g << 2) | (g >> 4);
            b = (b << 3) | (b >> 2);

            return new RgbData((byte)r, (byte)g, (byte)b);
        }

        private static void ReadDXT5Image(ImageData<ArgbData> image, CoreLib.Io.IStreamReader reader)
        {
            for (int i = 0; i < image.Height; i += 4)
            {
                for (int j = 0; j < image.Width; j += 4)
                {
                    // A DXT5 block has 2 alpha endpoints and 6 index bytes, then the same 8 colour
                    // bytes as DXT3.
                    DXT5Transparency(image, reader, j, i);
                    GetColorPart(image, reader, j, i);
                }
            }
        }

        private static void DXT5Transparency(ImageData<ArgbData> image, CoreLib.Io.IStreamReader reader, int xStart, int yStart)
        {
            byte[] alphas = new byte[8];
            alphas[0] = reader.ReadByte();
            alphas[1] = reader.ReadByte();

            // When the first endpoint is larger, six interpolated values follow. For 255 and 0, j
            // = 1 gives (6*255 + 3) / 7 = 219. Otherwise four are interpolated, and indices 6 and
            // 7 are fixed at 0 and 255.
            if (alphas[0] > alphas[1])
            {
                for (int j = 1; j < 7; ++j)
                {
                    alphas[1 + j] = (byte)(((7 - j) * alphas[0] + j * alphas[1] + 3) / 7);
                }
            }
            else
            {
                for (int j = 1; j < 5; ++j)
                {
                    // The + 2 rounds to nearest. For endpoints 0 and 255, j = 1 gives (255 + 2) /
                    // 5 = 51.
                    alphas[1 + j] = (byte)(((5 - j) * alphas[0] + j * alphas[1] + 2) / 5);
                }
                alphas[6] = 0;
                alphas[7] = 0xFF;
            }

            // The 48 index bits arrive as a 32-bit low part and a 16-bit high part and are
            // combined into one long, giving 3 bits per pixel.
            long alphaBits = reader.ReadUInt32();
            ushort next = reader.ReadUInt16();
            alphaBits |= (long)next << 32;

            int x = 0;
            for (int i = 0; i < 4; ++i)
            {
                for (int j = 0; j < 4; ++j)
                {
                    int alphaDigit = (int)((alphaBits >> x) & 0x07);
                    x += 3;
                    if (xStart + j >= image.Width || yStart + i >= image.Height)
                        continue;
                    // Colour is set to white for now; GetColorPart replaces it and keeps this
                    // alpha.
                    image[xStart + j, yStart + i] = new ArgbData(alphas[alphaDigit], 0xFF, 0xFF, 0xFF);
                }
            }
        }
#endregion

        public ImageData<ArgbData> GetMainPicture()
        {
            // Returns the image that FromFile decoded. FromFile allocates it before any format
            // test, so this is never null after a successful FromFile.
            return mainPic;
        }

		#region Support Enums
        [Flags]
        private enum SurfaceDescFlags
        {
            Caps                      = 0x00000001,
            Height                    = 0x00000002,
            Width                     = 0x00000004,
            Pitch                     = 0x00000008,
            PixelFormat               = 0x00001000,
            MipMapCount               = 0x00002000,
            LinearSize                = 0x00004000,
            Depth                     = 0x00008000,
        }
		#endregion
   }
}
