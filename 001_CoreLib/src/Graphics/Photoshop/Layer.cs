using System;
using System.Collections.Generic;
using System.Linq;
using CoreLib.Graphics;
using CoreLib.Io;
using System.Drawing;

namespace CoreLib.Graphics.Photoshop {
  public sealed class Layer : IEnumerable<Channel> {
    #region Constructors and Initializers

    public Layer(ByteReader stream) {
      this.stream = stream;

      // The file stores top, left, bottom, right; FromLTRB takes them in a different order.
      int top = stream.ReadInt32BigEndian();
      int left = stream.ReadInt32BigEndian();
      int bottom = stream.ReadInt32BigEndian();
      int right = stream.ReadInt32BigEndian();

      Bounds = Rectangle.FromLTRB(left, top, right, bottom);

      // Only each channel's id and data length are read here. The pixel data is located later by
      // SetRange and read by LoadPic.
      int NumberOfChannels = stream.ReadInt16BigEndian();

      for (int i = 0; i < NumberOfChannels; i++) {
        Channel Channel = new Channel();

        Channel.Id = (ChannelType)stream.ReadInt16BigEndian();
        Channel.Length = stream.ReadInt32BigEndian();

        channels.Add(Channel);
      }

      // Skips four bytes that are not kept.
      stream.Position += 4;

      string Header = stream.ReadPascalString(4);

      // If no BlendMode keyword matches the header, BlendMode keeps its default value.
      foreach (BlendMode mode in Enum.GetValues(typeof(BlendMode))) {
        if (mode.GetEnumAttribute<KeywordAttribute, BlendMode>().Keyword == Header) {
          this.BlendMode = mode;
          break;
        }
      }

      Opacity = stream.ReadByte();
      Clipping = (ClippingOption)stream.ReadByte();

      byte Flags = stream.ReadByte();

      // Bit 0 sets TransparencyProtected and bit 1 sets Visible, so flags 0x03 sets both.
      TransparencyProtected = ((Flags & 0x1) != 0);
      Visible = ((Flags & 0x2) != 0);

      stream.Position += 1;

      int ExtraLength = stream.ReadInt32BigEndian();
      // The start is recorded so the final seek lands after the extra section, however much the
      // readers below consume.
      long ExtraStartPosition = stream.Position;

      LayerMask = new LayerMaskData(stream);

      stream.Position += 4;

      GrayBlendSource = new BlendingRange(stream);

      GrayBlendDestination = new BlendingRange(stream);

      // Blending ranges are read only for channels other than UserSupplied.
      foreach (Channel Channel in channels) {
        if (Channel.Id == ChannelType.UserSupplied) {
          continue;
        }
        Channel.SourceRange = new BlendingRange(stream);

        Channel.DestinationRange = new BlendingRange(stream);
      }

      ColorType = Channel.GetColorType(channels);

      Name = stream.ReadPaddedPascalString(4);

      // Seeks to the end of the extra section, so start 100 plus length 40 gives 140.
      stream.Position = (int)ExtraStartPosition + ExtraLength;
    }

    public Layer() {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Records where this layer's channel data lies and moves past it. Lengths 10, 20 and 30
    /// starting at 500 give the range 500 to 560.
    /// </summary>
    public void SetRange(ByteReader stream) {
      location.Start = stream.Position;

      int Length = 0;
      foreach (Channel Channel in channels)
        Length += Channel.Length;

      stream.Position += Length;

      location.End = stream.Position;
    }

    internal void SetRange(int start, int end) {
      location = new Range(start, end);
    }

    public void LoadPic() {
      LoadPic(ColorType);
    }

    public void LoadPic(ColorType type) {
      // picLoaded is set before the checks below. A layer with no stream or zero size is not tried
      // again, and a later call with a different type does nothing.
      if (picLoaded) return;

      picLoaded = true;

      if (stream == null) return;
      if (Bounds.Width == 0 || Bounds.Height == 0) return;

      // This moves the shared reader to this layer's data and leaves its position changed.
      stream.Position = location.Start;

      PictureData = LoadImage(stream, channels, Bounds.Width, Bounds.Height, type);
    }

    public void AddChannel(Channel c) {
      channels.Add(c);
    }

    #endregion

    #region IEnumerable

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return (System.Collections.IEnumerator)channels.GetEnumerator();
    }

    public IEnumerator<Channel> GetEnumerator() {
      return (IEnumerator<Channel>)channels.GetEnumerator();
    }

    #endregion

    #region Loader

    /// <summary>
    /// Loads a new image from stream.
    /// </summary>
    /// <param name="stream">The binary reader.</param>
    /// <param name="channels">The channels to load.</param>
    /// <param name="width">The image's width.</param>
    /// <param name="height">The image's height.</param>
    /// <returns>The new image data.</returns>
    public static ImageData LoadImage(ByteReader stream, List<Channel> channels, int width, int height, ColorType type) {
      return LoadImage(stream, channels, width, height, false, type);
    }

    /// <summary>
    /// Loads a new image from stream.
    /// </summary>
    /// <param name="stream">The binary reader.</param>
    /// <param name="IsMainImage">Indicates if the current image to load is the main image of the .PSD. This field is important because main images have a 16 bit ushort that should be before each layer's channel data.</param>
    /// <param name="channels">The channels to load.</param>
    /// <param name="width">The image's width.</param>
    /// <param name="height">The image's height.</param>
    /// <param name="type">The type of image we will load.</param>
    /// <returns>The new image data.</returns>
    public static ImageData LoadImage(ByteReader stream, List<Channel> channels, int width, int height, bool IsMainImage, ColorType type) {
      ImageData data;

      switch (type) {
        case ColorType.Argb:
          data = new ImageData<ArgbData>(width, height);
          break;

        case ColorType.Rgb:
          data = new ImageData<RgbData>(width, height);
          break;

        case ColorType.Grayscale:
        case ColorType.DuoColor:
          data = new ImageData<GrayscaleData>(width, height);
          break;

        default:
          data = new ImageData<ArgbData>(width, height);
          break;
      }

      var Channels = new Dictionary<ChannelType, byte[][]>(channels.Count);

      bool rle = false;
      // Only the main image reads the compression flag. Layer channels use the DecodeData overload
      // without it.
      if (IsMainImage) rle = stream.ReadInt16Bool();

      // Grayscale decodes a single plane stored under UserSupplied, whatever the channels list
      // holds.
      if (type == ColorType.Grayscale) {
        Channel channel = new Channel(ChannelType.UserSupplied);

        if (IsMainImage)
          Channels.Add(channel.Id, Channel.DecodeData(stream, width, height, rle));
        else
          Channels.Add(channel.Id, Channel.DecodeData(stream, width, height));
      } else {
        foreach (Channel channel in channels) {
          if (IsMainImage)
            Channels.Add(channel.Id, Channel.DecodeData(stream, width, height, rle));
          else
            Channels.Add(channel.Id, Channel.DecodeData(stream, width, height));
        }
      }

      if (type == ColorType.Grayscale) {
        byte[][] Gray = Channels[ChannelType.UserSupplied];

        GrayscaleData gray = new GrayscaleData();

        ImageData<GrayscaleData> img = (ImageData<GrayscaleData>)data;
        for (int y = 0; y < height; y++) {
          for (int x = 0; x < width; x++) {
            // Planes are indexed by row, then column.
            gray.Strength = Gray[y][x];
            img[x, y] = gray;
          }
        }
      } else if (Channels.ContainsKey(ChannelType.TransparencyMask)) {
        byte[][] T = Channels[ChannelType.TransparencyMask];
        byte[][] Red = Channels[ChannelType.Red];
        byte[][] Green = Channels[ChannelType.Green];
        byte[][] Blue = Channels[ChannelType.Blue];

        ImageData<ArgbData> img = (ImageData<ArgbData>)data;
        ArgbData argb = new ArgbData();
        for (int y = 0; y < height; y++) {
          for (int x = 0; x < width; x++) {
            argb.A = T[y][x];
            argb.R = Red[y][x];
            argb.G = Green[y][x];
            argb.B = Blue[y][x];

            img[x, y] = argb;
          }
        }
      } else {
        byte[][] Red = Channels[ChannelType.Red];
        byte[][] Green = Channels[ChannelType.Green];
        byte[][] Blue = Channels[ChannelType.Blue];

        RgbData rgb = new RgbData();
        ImageData<RgbData> img = (ImageData<RgbData>)data;
        for (int y = 0; y < height; y++) {
          for (int x = 0; x < width; x++) {
            rgb.R = Red[y][x];
            rgb.G = Green[y][x];
            rgb.B = Blue[y][x];

            img[x, y] = rgb;
          }
        }
      }

      return data;
    }

    #endregion

    #region Variables and Properties

    /// <summary>
    /// Gets or sets the layers bounding rectangle.
    /// </summary>
    public Rectangle Bounds { get; set; }

    /// <summary>
    /// Gets or sets the layer's blend mode.
    /// </summary>
    public BlendMode BlendMode { get; set; }

    /// <summary>
    /// Gets or sets the layer's opacity.
    /// </summary>
    public byte Opacity { get; set; }

    /// <summary>
    /// Gets how the layer clips to other layers.
    /// </summary>
    public ClippingOption Clipping { get; set; }

    /// <summary>
    /// Gets or sets wether to preserve transparancy data on this alyer.
    /// </summary>
    public bool TransparencyProtected { get; set; }

    /// <summary>
    /// Gets or sets wether the layer is visable or not.
    /// </summary>
    public bool Visible { get; set; }

    /// <summary>
    /// Gets or sets the layer masking data.
    /// </summary>
    public LayerMaskData LayerMask { get; set; }

    public BlendingRange GrayBlendSource { get; set; }

    public BlendingRange GrayBlendDestination { get; set; }

    /// <summary>
    /// Gets or sets the layers name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the layers image data.
    /// </summary>
    public ImageData PictureData { get; set; }

    /// <summary>
    /// Gets the PSD file's color type.
    /// </summary>
    public ColorType ColorType { get; private set; }

    Range location;
    ByteReader stream;
    bool picLoaded = false;

    readonly List<Channel> channels = new List<Channel>();

    #endregion
  }
}
