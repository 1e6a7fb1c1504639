using System;
using System.Collections.Generic;
using System.Linq;
using CoreLib.Io;
using System.Drawing;

namespace CoreLib.Graphics.Photoshop
{
	/// <summary>
	/// A resource in a photoshop document file.
	/// </summary>
	public abstract class Resource
	{
		/// <summary>
		/// The name of the resource in the format of a padded pascal string.
		/// </summary>
		public string Name { get; protected set; }
		/// <summary>
		/// The length of the <see cref="Resource"/> in bytes.
		/// </summary>
		public int Length { get; protected set; }
		/// <summary>
		/// The type of the <see cref="Resource"/>.
		/// </summary>
		public abstract short Id { get; }
		/// <summary>
		/// Returns the name of the resource.
		/// </summary>
		public abstract override string ToString();
		#region IStreamable
		/// <summary>
		/// Writes the current <see cref="Resource"/> to the specified <see cref="BinaryStream"/>.
		/// </summary>
		public void WriteData(BinaryStream stream)
		{
			// Written as raw bytes with no length prefix. The order is signature, id, name,
			// length, data. MakeResource and the constructor read the fields back in this order.
			stream.WriteFixedLengthPascalString("8BIM");
			stream.WriteInt16BigEndian(Id);
			// The length byte counts toward the padding. An empty name takes 2 bytes and "ab"
			// takes 4.
			stream.WritePaddedPascalString(Name, 2);
			// MeasureLength runs before any data is written. If it throws, the signature, id and
			// name are already in the stream.
			stream.WriteInt32BigEndian(MeasureLength());
			WriteDataInternal(stream);
		}
		/// <summary>
		/// Writes the current <see cref="Resource"/> to the specified <see cref="BinaryStream"/>.
		/// </summary>
		public abstract void WriteDataInternal(BinaryStream stream);
		#endregion
		/// <summary>
		/// Measures the <see cref="Resource"/> and returns its length in bytes.
		/// </summary>
		public abstract int MeasureLength();

		public static Resource MakeResource(ByteReader stream)
		{
			// Skips the 4-byte signature so the next read is the id.
			stream.Position += 4;
			short resourceId = stream.ReadInt16BigEndian();
			// Unknown ids keep their id value, because UnknownResource has no constant to report.
			switch (resourceId)
			{
				case 1005: return new ResolutionInformation(stream);
				case 1006: return new AlphaChannelNames(stream);
				case 1007: return new DisplayInformation(stream);
				case 1011: return new PrintFlags(stream);
				case 1013: return new ColorHalftoneInfo(stream);
				case 1024: return new LayerStateInformation(stream);
				case 1026: return new GroupLayerInformation(stream);
				case 1028: return new FileInfoResource(stream);
				case 1032: return new GridAndGuideInfo(stream);
				case 1034: return new Copyright(stream);
				case 1036: return new ThumbnailResource(stream);
				case 1037: return new GlobalAngle(stream);
				case 1041: return new ICCUntagged(stream);
				case 1044: return new DocumentSpecificIDs(stream);
				case 1045: return new UnicodeAlphaNames(stream);
				case 1049: return new GlobalAltitude(stream);
				case 1053: return new AlphaIdentifiers(stream);
				case 1054: return new URLList(stream);
				case 1057: return new VersionInfo(stream);
				case 1060: return new XMLInfo(stream);
				case 10000: return new PrintFlagsInfo(stream);
				//Some unknown resource, most likely used in a future photoshop version
				default: return new UnknownResource(stream, resourceId);
			}
		}

		/// <summary>
		/// Reads the name and length that follow the id. Subclass constructors start reading their
		/// own data at the position this leaves.
		/// </summary>
		protected Resource(ByteReader stream)
		{
			Name = stream.ReadPaddedPascalString(2);
			Length = stream.ReadInt32BigEndian();
		}
	}

	/// <summary> Format Photoshop5.0 -- 1036 </summary>
	public sealed class ThumbnailResource : Resource
	{
		public const int Format = 1;
		public const int BitsPerPixel = 24;
		public const int Planes = 1;

		public int width;
		public int height;
		public int widthBytes;
		public int size;
		public int compressionSize; 

		public ThumbnailResource(ByteReader stream) : base(stream)
		{ 
			// origin is the start of the resource data, just after the length field.
			int origin = stream.Position;
			stream.SkipFourBytes(); //Format, 1
			width = stream.ReadInt32BigEndian();
			height = stream.ReadInt32BigEndian();
			widthBytes = stream.ReadInt32BigEndian();
			size = stream.ReadInt32BigEndian();
			compressionSize = stream.ReadInt32BigEndian();
			stream.SkipFourBytes(); 
			// Jumps to the end of the data no matter how many fields were read, which skips the
			// thumbnail bytes after the header. An odd length gets one pad byte, so Length 29 ends
			// at origin + 30.
			stream.Position = origin + Length + (Length % 2 == 1 ? 1 : 0); ;
		}
		/// <summary>
		/// Writing is not supported. WriteData on this resource throws after writing the signature,
		/// id and name.
		/// </summary>
		public override int MeasureLength()
		{
			throw new NotSupportedException();
		}
		public override void WriteDataInternal(BinaryStream stream)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Returns the name of the resource.
		/// </summary>
		public override string ToString()
		{
			return "Thumbnail resource";
		}
		public override short Id { get { return 1036; } }
	}
	/// <summary>
	/// A resource stored inside of an <see cref="ImageResourceBlock"/>.
	/// </summary>
	public sealed class Channel
	{
		/// <summary>
		/// The type of <see cref="Channel"/> the current object is.
		/// </summary>
		public ChannelType Id { get; set; }
		/// <summary>
		/// The length of the channel before.
		/// </summary> 
		public int Length { get; set; }
		/// <summary>
		/// The source color range in the form (min, mid source ..., max).
		/// </summary>
		public BlendingRange SourceRange { get; set; }
		/// <summary>
		/// The destination color range in the form (min, mid source ..., max).
		/// </summary>
		public BlendingRange DestinationRange { get; set; }

		/// <summary>
		/// Creates a <see cref="Channel"/> with a default id set.
		/// Must specifiy the length afterwards.
		/// </summary>
		public Channel()
		{ }
		/// <summary>
		/// Creates a <see cref="Channel"/> with the specified id and length.
		/// </summary>
		public Channel(ChannelType id)
		{ Id = id; }
		/// <summary>
		/// Reads the raw compressed color data in the form byte[y][x], where the parallelopipe is defined as y switch { x }.
		/// width should be calculated by the current <see cref="LayerRecord"/>.
		/// </summary>
		/// <param name="stream">The stream to read from.</param>
		/// <param name="width"><see cref="LayerRecord.Width"/>.</param>
		/// <param name="height"><see cref="LayerRecord.Height"/>.</param>
		/// <returns>A bit-extended value of the input stream.</returns>
		public static byte[][] DecodeData(ByteReader stream, int width, int height)
		{ 
			// First reads a 16-bit flag, where any nonzero value selects RLE.
			return DecodeData(stream, width, height, stream.ReadInt16Bool());
		}
		/// <summary>
		/// Reads the raw compressed color data in the form byte[y][x], where the parallelopipe is defined as y switch { x }.
		/// </summary>
		/// <param name="stream">The stream to read from.</param>
		/// <param name="width">The output width of the unpacked array.</param>
		/// <param name="height">The output height of the unpacked array.</param>
		/// <param name="rleCompressed"><see langword="true"/> if the stream uses <see cref="Compression.DecompressRLE"/>, <see langword="false"/> overwise.</param>
		/// <returns></returns>
		public static byte[][] DecodeData(ByteReader stream, int width, int height, bool rleCompressed)
		{
			// Zero is allowed. Height 0 returns an empty array, and width 0 returns empty rows.
			if (width < 0) throw new ArgumentOutOfRangeException("width");
			if (height < 0) throw new ArgumentOutOfRangeException("height");
			Cached<ByteReader> cachedStream = new Cached<ByteReader>(() => { return null; });
			if (rleCompressed)
			{
				//The collections grow with the data actually read from the stream
				List<short> rleArray = new List<short>();
				// Skips the height big-endian 16-bit row counts that come before the rows. Each
				// row is then decompressed to width bytes.
				for (int i = 0; i < height; i++) rleArray.Add(stream.ReadInt16BigEndian());

				List<byte[]> data = new List<byte[]>();
				for (int i = 0; i < height; i++)
				{
					data.Add(Compression.DecompressRLE(stream, width));
				}
				return data.ToArray();
			}
			// Uncompressed data is height rows of width bytes each, so 3 wide by 2 high consumes 6
			// bytes.
			List<byte[]> data2 = new List<byte[]>();
			for (int i = 0; i < height; i++)
			{
				List<byte> line = new List<byte>();
				for (int l = 0; l < width; l++)
				{
					line.Add(stream.ReadByte());
				}
				data2.Add(line.ToArray());
			}
			return data2.ToArray();
		}

		/// <summary>
		/// Returns what data colors the next data region would be saved as.
		/// </summary>
		public static ColorType GetColorType(List<Channel> channels)
		{
			// Argb needs Red, Green, Blue and TransparencyMask, and Rgb needs the three colors.
			// Duplicate and other channel types are ignored. Any other set, including an empty
			// list, throws.
			bool hasAlpha = false;
			bool hasR = false;
			bool hasG = false;
			bool hasB = false;
			foreach (var c in channels)
			{
				if (c.Id == ChannelType.Blue)
					hasB = true;

				if (c.Id == ChannelType.Green)
					hasG = true;

				if (c.Id == ChannelType.Red)
					hasR = true;

				if (c.Id == ChannelType.TransparencyMask)
					hasAlpha = true;
			}
			if (hasAlpha && hasR != false && hasG != false && hasB)
				return ColorType.Argb;

			else if (hasR && hasG != false && hasB)
				return ColorType.Rgb;

			throw new Exception();
		}
	}
}
