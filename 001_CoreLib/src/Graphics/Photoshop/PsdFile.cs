namespace CoreLib.Graphics.Photoshop
{
    /// <summary>
    /// Represents the psd file format.
    /// </summary>
    public abstract class PsdFile
    {
        //Stream position right before image data
        //begins.
        protected int imageDataStart;

        /// <summary>
        /// Gets the image.
        /// </summary>
        public Cached<ImageData> MainImage;

        /// <summary>
        /// Gets the number of channels.
        /// </summary>
        public short NumChannels { get; protected set; }

        /// <summary>
        /// Gets the width of the image.
        /// </summary>
        public int ImageWidth { get; protected set; }

        /// <summary>
        /// Gets the height of the image.
        /// </summary>
        public int ImageHeight { get; protected set; }

        /// <summary>
        /// Gets the depth of the image in bits per channel.
        /// </summary>
        public short Depth { get; protected set; }

        /// <summary>
        /// Gets the color mode of the file.
        /// </summary>
        public ColorMode ColorMode { get; protected set; }

        /// <summary>
        /// Gets the layers of the file .
        /// </summary>
        public Layers Layers { get; protected set; }

        /// <summary>
        /// Gets the resources of the file.
        /// </summary>
        public Resources Resources { get; protected set; }

        /// <summary>
        /// Gets the layer resources of the file.
        /// </summary>
        public LayerResources LayerResources { get; protected set; }
    }
}
