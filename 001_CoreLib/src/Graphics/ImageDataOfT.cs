/*
 * Holds an image as a flat row-major array of pixel structs of type T, where pixel (x, y) sits at
 * index y * Width + x, and bridges it to GDI+ bitmaps. Per-format facts such as color type, pixel
 * format and bytes per pixel come from one default T built in the static constructor. GetView and
 * LoadPicture hand out bitmaps that either wrap the pinned array directly, so edits show through
 * both ways, or hold a copy of it. ToData goes the other way by copying a locked bitmap row by
 * row. The remaining methods edit pixels in place, copy rectangles between images and arrays, and
 * convert between pixel types.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace CoreLib.Graphics
{
    public sealed class ImageData<T> : ImageData, ICloneable<ImageData<T>> where T : struct, IColorData
    {
        /// <summary>
        /// A default T, read only for its type-wide properties. The instance and static format
        /// properties below all return its values.
        /// </summary>
        private static T model;
        public sealed override ColorType ColorType
        {
            get { return model.ColorType; }
        }
        public sealed override PixelFormat PixelFormat
        {
            get { return model.Format; }
        }
        /// <summary>
        /// Serves as bytes per pixel: every stride and row length below is Width * PixelWidth.
        /// </summary>
        public sealed override int PixelWidth
        {
            get { return model.DataLength; }
        }
        public static ColorType ColorFormat
        {
            get { return model.ColorType; }
        }
        public static PixelFormat PixelType
        {
            get { return model.Format; }
        }
        public static int PixelSize
        {
            get { return model.DataLength; }
        }

        private T[] data;
        /// <summary>
        /// Row-major: with Width 10, pixel (3, 2) is element 23. Only the array's own bounds are
        /// checked.
        /// </summary>
        public T this[int x, int y]
        {
            get { return data[y * Width + x]; }
            set { data[y * Width + x] = value; }
        }
        public T this[int position]
        {
            get { return data[position]; }
            set { data[position] = value; }
        }

        [Obsolete]
        public void SetPixel(int x, int y, T color)
        {
            this[x, y] = color;
        }
        [Obsolete]
        public T GetPixel(int x, int y)
        {
            return this[x, y];
        }

        public ImageData(int width, int height) : base(width, height)
        {
            data = new T[width * height];
        }

        [Obsolete("Use AllIsSame")]
        public bool AllIsSameInside(int x, int y, int width, int height)
        {
            return AllIsSame(x, y, width, height);
        }
        public override bool AllIsSame(int x, int y, int width, int height)
        {
            // Every pixel of the rectangle is compared with its top-left pixel. With zero width or
            // height the loops don't run and the result is true.
            var c = data[y * Width + x];

            for (int i = x; i < width + x; i++)
            {
                for (int j = y; j < height + y; j++)
                {
                    if (!data[j * Width + i].Equals(c)) return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Visits columns outermost: every y for x = 0, then every y for x = 1, and so on.
        /// </summary>
        public void DoForEachPoint(Action<int, int> worker)
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    worker(x, y);
                }
            }
        }
        /// <summary>
        /// Tests the given array rather than this image's pixels, reading it with this image's
        /// Width. Every point holding color is added to a new Region.
        /// </summary>
        public Region GetRegionWith(T color, T[] array)
        {
            Region r = new Region();
            DoForEachPoint(delegate(int x, int y)
            {
                if (array[y * Width + x].Equals(color))
                {
                    r.Add(x, y);
                }
            });
            return r;
        }

        /// <summary>
        /// Rewrites in place each pixel for which test holds, in flat index order.
        /// </summary>
        public void DoForAllWhere(Func<T, bool> test, Func<T, T> action)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (test(data[i]))
                {
                    data[i] = action(data[i]);
                }
            }
        }
        public void ConvertColor(T oldColor, T newColor)
        {
            DoForAllWhere(color => color.Equals(oldColor), color => newColor);
        }
        public void FillRectangle(int x, int y, int width, int height, T color)
        {
            // A single pixel goes through the indexer and skips the bounds check below.
            if (width  == 1 && height == 1)
            {
                this[x, y] = color;
                return;
            }

            // The whole rectangle must lie inside the image.
            if (x < 0 || y < 0 || x + width > Width || y + height > Height)
                throw new ArgumentOutOfRangeException();

            // i walks the rows, and j walks the columns of each row starting at x.
            for (int i = y; i < height + y; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    data[i * Width + x + j] = color;
                }
            }
        }

        /// <summary>
        /// The rectangle must lie fully inside the image before the array is pinned.
        /// </summary>
        public override Bitmap GetView(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width > Width || height > Height)
                throw new ArgumentOutOfRangeException();
            if (x + width > Width || y + height > Height)
                throw new ArgumentOutOfRangeException();

            // The view shares the array, so it stays pinned until Dispose. The offset passed is an
            // element index into the T array.
            if (!BitmapHandle.IsAllocated)
                BitmapHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
            var ptr = Marshal.UnsafeAddrOfPinnedArrayElement(data, Width * y + x);
            PixelFormat format;

            // The bitmap format follows ColorType, not PixelFormat. Argb and any unlisted type
            // give 32bpp ARGB, and DuoColor and Grayscale both give 8bpp indexed.
            switch (ColorType)
            {
                case CoreLib.Graphics.ColorType.Argb:
                default:
                    format = PixelFormat.Format32bppArgb;
                    break;
                case CoreLib.Graphics.ColorType.Rgb:
                    format = PixelFormat.Format24bppRgb;
                    break;
                case CoreLib.Graphics.ColorType.DuoColor:
                case CoreLib.Graphics.ColorType.Grayscale:
                    format = PixelFormat.Format8bppIndexed;
                    break;
            }

            // The bitmap wraps the buffer memory directly and does not copy it, so it shares
            // pixels with this image; its rows are a whole image row apart.
            Bitmap b = new Bitmap(width, height, Width * PixelWidth, format, ptr);
            // Only Grayscale gets the inverted palette. A DuoColor view keeps whatever palette the
            // new 8bpp bitmap starts with.
            if (ColorType == CoreLib.Graphics.ColorType.Grayscale)
            {
                b.Palette = grayPalette;
            }
            return b;
        }

        protected override System.Drawing.Bitmap LoadPicture()
        {
            Bitmap b;
            // libgdiplus misreads a 24bpp bitmap over caller memory, and GDI+ takes caller memory
            // only with rows of a multiple of four bytes, so such bitmaps get their own memory and
            // a copy of the pixels as they are now; the array is pinned only for the copy, as
            // ToData does.
            if (ColorType == CoreLib.Graphics.ColorType.Rgb || Width * PixelWidth % 4 != 0)
            {
                b = new Bitmap(Width, Height, PixelFormat);
                var bits = b.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat);
                GCHandle dataHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
                IntPtr pinnedData = Marshal.UnsafeAddrOfPinnedArrayElement(data, 0);
                // Each row copies Width * PixelWidth bytes into a bitmap row that starts Stride
                // bytes after the previous one. For example, 5 pixels of 3 bytes fill 15 bytes of
                // a 16-byte stride.
                for (int y = 0; y < Height; y++)
                    CoreLib.Interop.Win32.Kernel.CopyMemory(bits.Scan0 + y * bits.Stride, pinnedData + y * Width * PixelWidth, Width * PixelWidth);
                b.UnlockBits(bits);
                dataHandle.Free();
            }
            else
            {
                // Pinning keeps the array from moving while the bitmap or a view uses its address;
                // Dispose frees it.
                if (!BitmapHandle.IsAllocated)
                    BitmapHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
                // BitmapPointer records the start address that the bitmap wraps.
                BitmapPointer = Marshal.UnsafeAddrOfPinnedArrayElement(data, 0);
                b = new Bitmap(Width, Height, Width * PixelWidth, PixelFormat, BitmapPointer);
            }
            if (ColorType == CoreLib.Graphics.ColorType.Grayscale) b.Palette = grayPalette;
            return b;
        }

        /// <summary>
        /// One palette per closed type T, filled by the static constructor.
        /// </summary>
        private static ColorPalette grayPalette;

        /// <summary>
        /// Copies pixel by pixel into a freshly allocated image, so the clone shares no pixel array
        /// with this one.
        /// </summary>
        public ImageData<T> Clone()
        {
            ImageData<T> imd = new ImageData<T>(Width, Height);
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    imd[i, j] = this[i, j];
                }
            }
            return imd;
        }
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Runs once per closed type T. The palette is inverted: entry i holds gray 255 - i, so 0
        /// is white and 255 is black.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        static ImageData()
        {
            model = new T();
            Bitmap b = new Bitmap(1, 1, PixelFormat.Format8bppIndexed);
            // Bitmap.Palette returns a copy, so the edits below reach a bitmap only when
            // grayPalette is assigned to it, as GetView and LoadPicture do.
            grayPalette = b.Palette;
            for (int i = 0; i < 256; i++)
            {
                // For example, entry 200 holds gray 55.
                int c = 255 - i;
                grayPalette.Entries[i] = System.Drawing.Color.FromArgb(255, c, c, c);
            }
        }

        /// <summary>
        /// Each conversion builds a new image of the target type and converts pixel by pixel
        /// through T's ToRgb, ToArgb or ToGrayscale, leaving this image unchanged.
        /// </summary>
        public override ImageData<RgbData> ConvertToRgb()
        {
            ImageData<RgbData> data = new ImageData<RgbData>(Width, Height);
            for (int i = 0; i < data.Size; i++)
            {
                data[i] = this[i].ToRgb();
            }
            return data;
        }
        public override ImageData<ArgbData> ConvertToArgb()
        {
            ImageData<ArgbData> data = new ImageData<ArgbData>(Width, Height);
            for (int i = 0; i < data.Size; i++)
            {
                data[i] = this[i].ToArgb();
            }
            return data;
        }
        public override ImageData<GrayscaleData> ConvertToGrayscale()
        {
            ImageData<GrayscaleData> data = new ImageData<GrayscaleData>(Width, Height);
            for (int i = 0; i < data.Size; i++)
            {
                data[i] = this[i].ToGrayscale();
            }
            return data;
        }

        /// <summary>
        /// Copies a rectangle into a new flat array whose rows are width long. Source row i starts
        /// at (i + yOrig) * original.Width + xOrig and lands at i * width. For example, source
        /// Width 10, xOrig 2, yOrig 3 and width 4 copy elements 32 to 35 into 0 to 3.
        /// </summary>
        public static void Copy(ImageData<T> original, int xOrig, int yOrig, int width, int height, out T[] copy)
        {
            if (width <= 0 || height <= 0) throw new ArgumentOutOfRangeException("Less than zero");
            if (xOrig + width > original.Width || yOrig + height > original.Height) throw new ArgumentOutOfRangeException("Too large");
            copy = new T[width * height];
            for (int i = 0; i < height; i++)
            {
                Array.Copy(original.data, (i + yOrig) * original.Width + xOrig, copy, i * width, width);
            }
        }
        /// <summary>
        /// Writes copy[x, y] with x first. Nothing is range-checked beyond the array and the
        /// indexer.
        /// </summary>
        public static void Copy(ImageData<T> original, int xOrig, int yOrig, T[,] copy, int xCopy, int yCopy, int width, int height)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    copy[i + xCopy, j + yCopy] = original[i + xOrig, j + yOrig];
                }
            }
        }
        public static void Copy(ImageData<T> original, int xOrig, int yOrig, ImageData<T> copy, int xCopy, int yCopy, int width, int height)
        {
            // Both rectangles must lie inside their images and be at least 1 by 1, or an
            // ArgumentException is thrown.
            if (xOrig < 0 || yOrig < 0 || xCopy < 0 || yCopy < 0 || width < 1 || height < 1) throw new ArgumentException("Lower bound");
            if (xOrig + width > original.Width || yOrig + height > original.Height || xCopy + width > copy.Width || yCopy + height > copy.Height) throw new ArgumentException("Upper bound");

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    copy[i + xCopy, j + yCopy] = original[i + xOrig, j + yOrig];
                }
            }
        }
        /// <summary>
        /// These shorter overloads pass 0 for whichever source or target offsets they leave out.
        /// </summary>
        public static void Copy(ImageData<T> original, ImageData<T> copy, int xCopy, int yCopy, int width, int height)
        {
            Copy(original, 0, 0, copy, xCopy, yCopy, width, height);
        }
        public static void Copy(ImageData<T> original, int xOrig, int yOrig, ImageData<T> copy, int width, int height)
        {
            Copy(original, xOrig, yOrig, copy, 0, 0, width, height);
        }
        public static void Copy(ImageData<T> original, ImageData<T> copy, int width, int height)
        {
            Copy(original, 0, 0, copy, 0, 0, width, height);
        }
        /// <summary>
        /// Reads original[x, y] with x first, matching the T[,] target overload. Nothing is
        /// range-checked here.
        /// </summary>
        public static void Copy(T[,] original, ImageData<T> copy, int xCopy, int yCopy, int width, int height)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    copy[i + xCopy, j + yCopy] = original[i, j];
                }
            }
        }

        /// <summary>
        /// Non-Argb images always report false, even for an empty rectangle. For Argb, every pixel
        /// in the rectangle must have alpha 0.
        /// </summary>
        public bool RegionIsTransparent(int x, int y, int width, int height)
        {
            if (ColorType != ColorType.Argb) return false;
            var argb = CastAs<ArgbData>();
            for (int i = x; i < x + width; i++)
            {
                for (int j = y; j < y + height; j++)
                {
                    if(argb[i, j].A != 0) return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Whole-image version of the test, run over the flat array.
        /// </summary>
        public bool RegionIsTransparent()
        {
            if (ColorType != ColorType.Argb) return false;
            var argb = CastAs<ArgbData>();
            return argb.data.All(color => color.A == 0);
        }

        /// <summary>
        /// Applies ConvertColor to the image returned by CastAs, turning every pixel equal to color
        /// into ArgbData.Transparent. Other color types are left alone.
        /// </summary>
        public void MakeTransparent(ArgbData color)
        {
            if (ColorType != ColorType.Argb) return;
            var argb = CastAs<ArgbData>();
            argb.ConvertColor(color, ArgbData.Transparent);
        }

        [System.Diagnostics.DebuggerHidden]
        public static ImageData<T> ToData(Bitmap b)
        {
            // The bitmap format must equal T's format exactly, since no conversion is done.
            if (b.PixelFormat != model.Format) throw new ArgumentException("bitmap must be " + model.Format);
            var bmpData = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadWrite, b.PixelFormat);
            ImageData<T> data = new ImageData<T>(b.Width, b.Height);

            IntPtr bitmapHandle = bmpData.Scan0;

            GCHandle dataHandle = GCHandle.Alloc(data.data, GCHandleType.Pinned);
            IntPtr pinnedDataHandle = Marshal.UnsafeAddrOfPinnedArrayElement(data.data, 0);
            // Bitmap rows are padded to a multiple of four bytes, so each row is copied on its own.
            for (int y = 0; y < b.Height; y++)
                CoreLib.Interop.Win32.Kernel.CopyMemory(pinnedDataHandle + y * b.Width * data.PixelWidth, bitmapHandle + y * bmpData.Stride, b.Width * data.PixelWidth);
            // The lock and the pin must outlive the copy loop, because it reads and writes through
            // their raw addresses.
            b.UnlockBits(bmpData);
            dataHandle.Free();
            return data;
        }
    }
}
