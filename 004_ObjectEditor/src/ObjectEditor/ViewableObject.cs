/*
 * Describes one kind of map object shown in the editor: which CSV columns hold its X, Y and
 * optional index, and the images drawn for it. The constructor reads these from a configuration
 * Branch. It loads each image branch through DoImage, which crops the image, makes colors
 * transparent and records its size and centering offset. The constructor can then merge all the
 * images into one centered composite.
 */
using System.Linq;
using System.Windows;
using System.IO;
using System.Drawing;
using CoreLib.Compiliation.Dorrarix;
using Point = System.Drawing.Point;


namespace ObjectEditor
{
    public sealed class ViewableObject
    {
        public string Name { get; private set; }
        public int XColumn { get; private set; }
        public int YColumn { get; private set; }
        public int? IndexColumn { get; private set; }
        public Bitmap[] Images { get; private set; }
        public Point[] Sizes { get; private set; }
        public Point[] Offsets { get; private set; }

        public ViewableObject(Branch source)
        {
            Name = source.GetLeafValue("name");
            XColumn = int.Parse(source.GetLeafValue("xColumn"));
            YColumn = int.Parse(source.GetLeafValue("yColumn"));
            int idColumn;
            // IndexColumn stays null when the leaf is absent or not an integer, and ProvinceEntry
            // then neither reads nor writes an index.
            if (int.TryParse(source.TryGetLeafValue("IndexColumn"), out idColumn))
            {
                IndexColumn = idColumn;
            }
            var branches = source.GetBranches("image").ToArray();
            Images = new Bitmap[branches.Length];
            Sizes = new Point[branches.Length];
            Offsets = new Point[branches.Length];

            for (int i = 0; i < branches.Length; ++i)
            {
                DoImage(i, branches[i]);
            }

            // Merging needs at least one image, since Max throws on an empty sequence. The canvas
            // takes the largest width and the largest height separately: with sizes 10x20 and 30x6
            // it is 30x20 with offset (-15, -10), and the images are drawn at (10, 0) and (0, 7).
            if(source.TryGetLeafValue("ViewAllAtOnce") == "yes")
            {
                var oldImages = Images;
                var oldSizes = Sizes;

                Sizes = new[] { new Point(
                    oldSizes.Max(pt => pt.X), 
                    oldSizes.Max(pt => pt.Y)
                ) };
                Offsets = new[] { new Point(
                    -Sizes[0].X / 2, 
                    -Sizes[0].Y / 2
                ) };

                var newImg = new Bitmap(Sizes[0].X, Sizes[0].Y);
                using (var g = Graphics.FromImage(newImg))
                {
                    for (int i = 0; i < oldImages.Length; ++i)
                    {
                        g.DrawImageUnscaled(oldImages[i],
                            (Sizes[0].X - oldSizes[i].X) / 2,
                            (Sizes[0].Y - oldSizes[i].Y) / 2
                        );
                    }
                }
                Images = new[] { newImg };
            }
        }

        private void DoImage(int index, Branch imgBranch)
        {
            // Image paths are relative to the game folder and joined with a forward slash.
            var imgPath = MapUtility.Settings.GamePath + "/" + imgBranch.GetLeafValue("path");

            if (!CoreLib.Io.File.Exists(imgPath))
            {
                MessageBox.Show(string.Format("File {0} was not found! Now exiting", imgPath), "Error");
                Application.Current.Shutdown();
                // Returning leaves this image slot unset while shutdown is pending.
                return;
            }

            var bitmap = new Bitmap(imgPath);

            var boundsBranch = imgBranch.TryGetBranch("bounds");
            int x,y,width,height;
            // Without a bounds branch the whole bitmap is kept. With one, the rectangle must lie
            // inside the bitmap or GetPixel throws.
            if(boundsBranch != null)
            {
                x = int.Parse(boundsBranch.GetLeafValue("x"));
                y = int.Parse(boundsBranch.GetLeafValue("y"));
                width = int.Parse(boundsBranch.GetLeafValue("width"));
                height = int.Parse(boundsBranch.GetLeafValue("height"));                
            }
            else
            {
                x = 0;
                y = 0;
                width = bitmap.Width;
                height = bitmap.Height;
            }

            var smallerBitmap = new Bitmap(width, height);

            for(int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    smallerBitmap.SetPixel(i, j, bitmap.GetPixel(x + i, y + j));
                }
            }
            // Disposing the source after copying keeps only the cropped copy and stops holding the
            // image file open.
            bitmap.Dispose();

            // The transparency branch is required, and each color listed under it becomes fully
            // transparent in the crop.
            var transparencyBranch = imgBranch.GetBranch("transparency");

            var transparencyColors = transparencyBranch.GetBranches("color");

            foreach (var transparentColor in transparencyColors)
            {
                smallerBitmap.MakeTransparent(Color.FromArgb(
                    byte.Parse(transparentColor.GetLeafValue("R")),
                    byte.Parse(transparentColor.GetLeafValue("G")),
                    byte.Parse(transparentColor.GetLeafValue("B"))));
            }
            Images[index] = smallerBitmap;
            Sizes[index] = new Point(smallerBitmap.Width, smallerBitmap.Height);

            // The offsets center the image on its anchor point; integer division makes a width of
            // 31 give -15.
            Offsets[index] = new Point(
                -Images[index].Width / 2,
                -Images[index].Height / 2
                );
        }
    }
}
