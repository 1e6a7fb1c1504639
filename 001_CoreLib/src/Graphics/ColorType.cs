namespace CoreLib.Graphics
{
    /// <summary>
    /// The kinds of pixel data an <see cref="IColorData"/> can hold.
    /// </summary>
    public enum ColorType
    {
        Grayscale,
        DuoColor,
        Rgb,
        Argb
    }
}
