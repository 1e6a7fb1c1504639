/*
 * Abstract base for a pixel image of fixed width and height. Derived classes supply the pixel
 * format, region views, the uniformity test and the conversions. The GDI+ Bitmap is produced
 * lazily through Cached<Bitmap>, which wraps the derived LoadPicture. Dispose releases that bitmap
 * only if it was loaded, and it also frees BitmapHandle if that handle was allocated. The static
 * helpers forward to the instance conversions, and Make builds an ImageData<T>.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace CoreLib.Graphics
{
    public abstract class ImageData
    {
        /// <summary>
        /// The size is computed once in the constructor and never changes afterwards.
        /// </summary>
        readonly int width, height, size;
        /// <summary>
        /// This holds the lazily built Bitmap. The field is public and not readonly, so code
        /// outside the class can replace it.
        /// </summary>
        public Cached<Bitmap> InternalBitmap;

        #region Abstract Methods

        public abstract Bitmap GetView(int x, int y, int width, int height);
        public abstract bool AllIsSame(int x, int y, int width, int height);
        public abstract int PixelWidth { get; }
        public abstract ColorType ColorType { get; }
        public abstract PixelFormat PixelFormat { get; }

        #endregion

        bool disposed;
        /// <summary>
        /// Derived classes own these two fields. Dispose frees the handle only when IsAllocated is
        /// true.
        /// </summary>
        protected GCHandle BitmapHandle;
        protected IntPtr BitmapPointer;
        #region LoadPicture


        /// <summary>
        /// The constructor passes this method to Cached as a delegate. The bitmap is built only
        /// when Cached calls it.
        /// </summary>
        protected abstract Bitmap LoadPicture();
        
        #endregion
        #region Methods

        /// <summary>
        /// Determines whether all pixels within this ImageData is the same
        /// </summary>
        /// <returns>True if so, otherwise, false</returns>
        public bool AllIsSame()
        {
            // This checks the whole image, from (0, 0) across Width by Height, through the derived
            // implementation.
            return AllIsSame(0, 0, Width, Height);
        }

        #region Conversions

        public abstract ImageData<RgbData> ConvertToRgb();
        public abstract ImageData<ArgbData> ConvertToArgb();
        public abstract ImageData<GrayscaleData> ConvertToGrayscale();

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Gets the width in pixels of this ImageData
        /// </summary>
        public int Width { get { return width; } }
        /// <summary>
        /// Gets the height in pixels of this ImageData
        /// </summary>
        public int Height { get { return height; } }
        /// <summary>
        /// Gets the area in pixels of the ImageData
        /// </summary>
        public int Size { get { return size; } }

        #endregion

        #region Disposing

        public void Dispose()
        {
            // The disposed flag makes any later call do nothing, including the finalizer's call
            // after an explicit Dispose.
            if (!disposed)
            {
                disposed = true;
                // IsLoaded is checked first so that disposing never builds a bitmap only to throw
                // it away.
                if (InternalBitmap.IsLoaded)
                {
                    InternalBitmap.Data.Dispose();
                }
                if (BitmapHandle.IsAllocated)
                {
                    BitmapHandle.Free();
                }
            }
            // After an explicit Dispose the finalizer is not needed, so it is suppressed.
            GC.SuppressFinalize(this);
        }
        ~ImageData()
        {
            Dispose();
        }

        #endregion
        protected ImageData(int width, int height)
        {
            this.width = width;
            this.height = height;
            // For example, a width of 640 and a height of 480 give a Size of 307200.
            size = width * height;
            // The delegate is bound to this instance, so it calls the derived override of
            // LoadPicture.
            InternalBitmap = new Cached<Bitmap>(LoadPicture);
        }

        #region Converting / Testing
        /// <summary>
        /// Casts this image data to the selected generic type (without conversions).
        /// </summary>
        /// <typeparam name="T">The type to cast to.</typeparam>
        /// <returns>This ImageData as a ImageData&lt;T&gt;</returns>
        public ImageData<T> CastAs<T>()
            where T : struct, IColorData
        {
            // The cast goes through object so that it compiles for any T. It converts no pixels
            // and throws InvalidCastException if the object's real type is not ImageData<T>.
            return (ImageData<T>)(object)this;
        }

        public static ImageData<RgbData> ConvertToRgb<T>(ImageData<T> source)
            where T : struct, IColorData
        {
            // This simply calls the source's own override.
            return source.ConvertToRgb();
        }
        public static ImageData<ArgbData> ConvertToArgb<T>(ImageData<T> source)
            where T : struct, IColorData
        {
            return source.ConvertToArgb();
        }
        public static ImageData<GrayscaleData> ConvertToGrayscale<T>(ImageData<T> source)
            where T : struct, IColorData
        {
            return source.ConvertToGrayscale();
        }

        /// <summary>
        /// DebuggerHidden keeps the debugger from stepping into this factory.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public static ImageData<T> Make<T>(int width, int height)
            where T : struct, IColorData
        {
            return new ImageData<T>(width, height);
        }
        #endregion
    }
    
}
