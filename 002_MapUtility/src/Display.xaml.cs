/*
 * Shows a game lightmap in a WPF window by hosting a Windows Forms Panel, on which GDI+ draws the
 * map, an optional block grid and optional tile images. Window_Loaded must run first: it stops the
 * process if lightmap1.tbl is missing, fills the colour-scale list and binds the window to itself.
 * The load button turns the zoom value into a LightmapOption, loads that lightmap, sizes the
 * scrollable area to fit it and repaints. Painting and the mouse handler both convert between
 * panel pixels and map pixels through the panel's scroll offset. The selected colour scale is
 * stored in the static Lightmap.Scales rather than in the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Diagnostics;
using CoreLib;
using System.IO;
using MapUtility.Properties;
using System.Drawing;
using Color = System.Drawing.Color;
using Pen = System.Drawing.Pen;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace MapUtility {
    public sealed partial class Display : Window, INotifyPropertyChanged {
        /// <summary>
        /// Shared GDI+ objects for UpdateGrid: the font and ColorBrush draw the block numbers,
        /// LinePen draws the grid lines.
        /// </summary>
        private static Font font = new Font("Times New Roman", 11);
        private static SolidBrush ColorBrush = new SolidBrush(Color.Black);
        private static SolidBrush TransparentBrush = new SolidBrush(Color.Transparent);
        private static Pen LinePen = new Pen(Color.Black);

        private int zoom;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged; SelectedOption
        /// reads the field each time it is evaluated.
        /// </summary>
        public int Zoom {
            get { return zoom; }
            set {
                zoom = value;
                OnPropertyChanged("Zoom");
            }
        }
        private bool useColorscales;
        /// <summary>
        /// Like ShowTiles and ShowGrid below, notifies only on a real change; the setter does not
        /// repaint by itself.
        /// </summary>
        public bool UseColorscales {
            get { return useColorscales; }
            set {
                if (useColorscales != value) {
                    useColorscales = value;
                    OnPropertyChanged("UseColorscales");
                }
            }
        }
        private bool showTiles;
        public bool ShowTiles {
            get { return showTiles; }
            set {
                if (showTiles != value) {
                    showTiles = value;
                    OnPropertyChanged("ShowTiles");
                }
            }
        }
        private bool showGrid;
        public bool ShowGrid {
            get { return showGrid; }
            set {
                if (showGrid != value) {
                    showGrid = value;
                    OnPropertyChanged("ShowGrid");
                }
            }
        }

        private List<Colorscales.Color> colorscales;
        /// <summary>
        /// Has no change notification, so Window_Loaded fills the list before setting DataContext,
        /// and bindings see it already populated.
        /// </summary>
        public List<Colorscales.Color> Colorscales {
            get { return colorscales; }
            set { colorscales = value; }
        }
        /// <summary>
        /// Changing the scale repaints only when a lightmap is loaded and colour-scale mode is on,
        /// since the other drawing path in canvas_Paint colours by province id and ignores the
        /// scale.
        /// </summary>
        public Colorscales.Color SelectedColor {
            get { return Lightmap.Scales; }
            set {
                if (Lightmap.Scales != value) {
                    Lightmap.Scales = value;
                    OnPropertyChanged("Colorscales");
                    if (light != null && UseColorscales) canvas.Refresh();
                }
            }
        }

        private Lightmap light = null;
        /// <summary>
        /// Drawing surface placed inside the WPF host; its AutoScrollPosition reports the scroll
        /// offset as negative coordinates, which is why the handlers below negate it.
        /// </summary>
        System.Windows.Forms.Panel canvas;

        /// <summary>
        /// Maps zoom to a lightmap, shifted by one when the map has only three lightmaps: zoom 1
        /// with four lightmaps gives LightMap4, while zoom 1 without them gives offset 2 and
        /// LightMap3, and zoom 3 gives LightMap1. Any offset outside 1 to 4 throws, so zoom must
        /// stay within the slider range set in Window_Loaded.
        /// </summary>
        private LightmapOption SelectedOption {
            get {
                // Settings.HasFourLightmaps is true for the MoW map, refer to Properties
                int offset = zoom;
                if (!Settings.HasFourLightmaps) offset++;
                switch (offset) {
                    case 1: return LightmapOption.LightMap4;
                    case 2: return LightmapOption.LightMap3;
                    case 3: return LightmapOption.LightMap2;
                    case 4: return LightmapOption.LightMap1;
                    default: throw new Exception("Lightmap zoom out of range");
                }
            }
        }

        // Implemented INotifyPropertyChanged, a very straightforward .NET interface.
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string info) {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// The panel has to be attached after InitializeComponent, which creates the named host
        /// element it goes into.
        /// </summary>
        public Display() {
            Log.WriteLine("In Display .ctor()");
            InitializeComponent();

            // Set up the WindowsFormsHost
            // You cannot just put a Drawing something in a WPF Window, so I rely on the System.Windows.Forms.Panel, as they provide Drawing support.
            canvas = new System.Windows.Forms.Panel();
            Log.WriteLine("Exiting Display .ctor()");

            host.Child = canvas;

            canvas.Paint += new System.Windows.Forms.PaintEventHandler(canvas_Paint);
            canvas.Width = canvas.Height = 100;

            canvas.MouseMove += new System.Windows.Forms.MouseEventHandler(canvas_MouseMove);
        }

        /// <summary>
        /// Ignored until a lightmap is loaded, because the lookups below need it.
        /// </summary>
        private void canvas_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (light == null) return;

            // Turns a panel point into a map pixel by removing the negative scroll offset; for
            // example, scrolled 200 px right with the mouse at x 10 gives x 210, which is block
            // column 210 / 32 = 6.
            int x = -canvas.AutoScrollPosition.X + e.Location.X;
            int y = -canvas.AutoScrollPosition.Y + e.Location.Y;

            lblLocation.Text = string.Format("({0}, {1})", x.ToString(), y.ToString());
            lblBlkLoc.Text = string.Format("({0}, {1})", (x / Global.BlockWidth).ToString(), (y / Global.BlockHeight).ToString());

            MapBlock block = light[x / Global.BlockWidth, y / Global.BlockHeight];
            // EnsureDecompressed and DiscardData bracket the leaf lookup, so the block's data is
            // only needed while the labels are filled.
            block.EnsureDecompressed();
            Leaf leaf = block.FindCoordinates(x, y);
            lblOwnerId.Text = leaf.OwnerId.OwnerId.ToString();
            lblGrayscale.Text = leaf.GrayscaleColor.ToString();
            lblIsBorder.Text = leaf.OwnerId.IsBorder.ToString();
            if (leaf.OwnerId.IsBorder) {
                lblBorderInfo.Text = string.Format("IsTypeOne={0}, Other={1}", leaf.OwnerId.IsTypeOne.ToString(), leaf.OwnerId.OtherOwner.ToString());
                lblBorderInfo.Visibility = Visibility.Visible;

            }
            else lblBorderInfo.Visibility = Visibility.Hidden;
            block.DiscardData();
        }

        /// <summary>
        /// Scrolls 50 px per arrow key. The getter's negative offset is negated into the positive
        /// form the setter takes, and every key is marked handled, not only the arrows.
        /// </summary>
        private void host_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            System.Drawing.Point p = canvas.AutoScrollPosition;
            p = new System.Drawing.Point(-p.X, -canvas.AutoScrollPosition.Y);
            if (e.Key == Key.Down) p.Y += 50;
            else if (e.Key == Key.Up) p.Y -= 50;
            else if (e.Key == Key.Left) p.X -= 50;
            else if (e.Key == Key.Right) p.X += 50;

            canvas.AutoScrollPosition = p;
            e.Handled = true;
        }

        /// <summary>
        /// Reuses the loaded lightmap when the zoom still maps to the same option, and loads a new
        /// one otherwise; tile data is loaded again on every click.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) {
            // We must check if the lightmap the user selected is not already loaded
            if (light == null || light.options != SelectedOption) {
                string root = Settings.GamePath + "/map";
                Log.Write($"Loading {SelectedOption} at {root}");
                light = new Lightmap(SelectedOption, root);
                Log.WriteLine(" ...And successful!");
            }
            // Post-condition: light contains a lightmap.

            light.LoadTileData();
            // Scroll area equals the map size in pixels; for example, 100 blocks wide gives 100 *
            // 32 = 3200 px.
            canvas.AutoScrollMinSize = new Size(light.Width * Global.BlockWidth, light.Height * Global.BlockHeight);
            canvas.Refresh();
        }

        private void canvas_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            // After this translation all drawing uses map pixel coordinates, so the lightmap and
            // grid code need no knowledge of scrolling.
            e.Graphics.TranslateTransform(canvas.AutoScrollPosition.X, canvas.AutoScrollPosition.Y);
            Rectangle clipBounds = e.ClipRectangle;
            // The clip rectangle comes in panel coordinates and is shifted by the same offset; for
            // example, scrolled to -320, a clip at X 0 becomes map X 320.
            clipBounds.X -= canvas.AutoScrollPosition.X;
            clipBounds.Y -= canvas.AutoScrollPosition.Y;
            if (light != null) {
                if (UseColorscales) light.DrawTrueColoredGrayscaleLayer(e.Graphics, clipBounds);
                else light.Draw(e.Graphics, clipBounds, Lightmap.ColorByProvinceId);
            }
            // The grid gets the whole visible panel area in map coordinates, while the tiles get
            // only the clip region.
            UpdateGrid(e.Graphics, new System.Drawing.Rectangle(-canvas.AutoScrollPosition.X, -canvas.AutoScrollPosition.Y, canvas.Width, canvas.Height));
            UpdateTiles(e.Graphics, clipBounds);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox combo = sender as ComboBox;
            // A null selection is ignored; otherwise the choice goes through SelectedColor, which
            // repaints when needed.
            if (combo.SelectedItem == null) return;
            SelectedColor = combo.SelectedItem as Colorscales.Color;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Missing lightmap1.tbl ends the process at once. The log is saved first because Kill
            // skips normal shutdown.
            if (!File.Exists(Settings.GamePath + "/map/lightmap1.tbl")) {
                MessageBox.Show("Lightmap1.tbl was not found. Check that GamePath in settings.txt is correct.\r\nThe program will now exit.");
                Log.WriteLine("Since lightmap1.tbl not found, now exiting. Searched path: " + Settings.GamePath + "/map/lightmap1.tbl");
                Log.Save();
                Process.GetCurrentProcess().Kill();
            }

            Log.Write("Loading colorscales...");
            // Plain is added first and then chosen as the default scale below; the entries come
            // from the static Lightmap.Colorscales set.
            colorscales = new List<Colorscales.Color>();
            colorscales.Add(Lightmap.Colorscales.Plain);
            colorscales.Add(Lightmap.Colorscales.Black);
            colorscales.Add(Lightmap.Colorscales.Blue);
            colorscales.Add(Lightmap.Colorscales.Border);
            colorscales.Add(Lightmap.Colorscales.BorderOutline);
            colorscales.Add(Lightmap.Colorscales.Brown);
            colorscales.Add(Lightmap.Colorscales.DarkBlue);
            colorscales.Add(Lightmap.Colorscales.DarkBrown);
            colorscales.Add(Lightmap.Colorscales.DarkGray);
            colorscales.Add(Lightmap.Colorscales.DarkGreen);
            colorscales.Add(Lightmap.Colorscales.DarkOrange);
            colorscales.Add(Lightmap.Colorscales.DarkRed);
            colorscales.Add(Lightmap.Colorscales.DarkYellow);
            colorscales.Add(Lightmap.Colorscales.Gray);
            colorscales.Add(Lightmap.Colorscales.Green);
            colorscales.Add(Lightmap.Colorscales.LightBlue);
            colorscales.Add(Lightmap.Colorscales.LightBrown);
            colorscales.Add(Lightmap.Colorscales.LightGray);
            colorscales.Add(Lightmap.Colorscales.LightGreen);
            colorscales.Add(Lightmap.Colorscales.LightOrange);
            colorscales.Add(Lightmap.Colorscales.LightRed);
            colorscales.Add(Lightmap.Colorscales.LightYellow);
            colorscales.Add(Lightmap.Colorscales.Orange);
            colorscales.Add(Lightmap.Colorscales.Red);
            colorscales.Add(Lightmap.Colorscales.Water);
            colorscales.Add(Lightmap.Colorscales.White);
            colorscales.Add(Lightmap.Colorscales.Yellow);

            SelectedColor = Lightmap.Colorscales.Plain;
            Log.WriteLine("And successful!");

            // Written to the field directly, before DataContext is set, so bindings read 1 when
            // they attach.
            zoom = 1;

            DataContext = this;

            // Put the maximum zoom to 4 if MoW, otherwise 3
            if (Settings.HasFourLightmaps) sldZoom.Maximum = 4;
            else sldZoom.Maximum = 3;

            Title = "MapViewer v" + AssemblyEx.GetVersion();
        }

        /// <summary>
        /// Reads the checkbox itself rather than the ShowGrid property. The block range is widened
        /// by one on each side and then clamped to the map; for example, bounds from x 100 to 740
        /// give columns 100/32-1 = 2 up to 740/32+1 = 24.
        /// </summary>
        private void UpdateGrid(System.Drawing.Graphics g, Rectangle bounds) {
            if (light == null) return;

            if (chkShowGrid.IsChecked.Value) {
                int firstBlockCol = bounds.Left / Global.BlockWidth - 1;
                int lastBlockCol = bounds.Right / Global.BlockWidth + 1;
                int firstBlockRow = bounds.Top / Global.BlockHeight - 1;
                int lastBlockRow = bounds.Bottom / Global.BlockHeight + 1;

                if (firstBlockCol < 0) firstBlockCol = 0;
                if (lastBlockCol > light.Width) lastBlockCol = light.Width;
                if (firstBlockRow < 0) firstBlockRow = 0;
                if (lastBlockRow > light.Height) lastBlockRow = light.Height;

                // Vertical lines are drawn at each column start from first to last minus one,
                // spanning only the visible rows; the horizontal loop below mirrors this for rows.
                for (int i = firstBlockCol; i < lastBlockCol; i++) {
                    g.DrawLine(LinePen, i * Global.BlockWidth, firstBlockRow * Global.BlockHeight, i * Global.BlockWidth, lastBlockRow * Global.BlockHeight);
                }
                for (int i = firstBlockRow; i < lastBlockRow; i++) {
                    g.DrawLine(LinePen, firstBlockCol * Global.BlockWidth, i * Global.BlockHeight, lastBlockCol * Global.BlockWidth, i * Global.BlockHeight);
                }


                // Column numbers are drawn along map y 0, and row numbers down map x 0.
                for (int i = firstBlockCol; i < lastBlockCol; i++) {
                    g.DrawString(i.ToString(), font, ColorBrush, i * Global.BlockWidth, 0);
                }
                // The first visible row's number is drawn at a fixed y of 16 rather than at its
                // row top; later rows are drawn at their own top.
                g.DrawString(firstBlockRow.ToString(), font, ColorBrush, 0, 16);
                for (int i = firstBlockRow + 1; i < lastBlockRow; i++) {
                    g.DrawString(i.ToString(), font, ColorBrush, 0, i * Global.BlockHeight);
                }
            }
        }

        /// <summary>
        /// Repaints so that toggling the grid checkbox takes effect at once.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e) {
            canvas.Refresh();
        }

        private void UpdateTiles(System.Drawing.Graphics g, Rectangle bounds) {
            if (light == null) return;
            // Tiles are drawn only when the zoom currently maps to LightMap1. This checks the
            // slider's current option, not the option of the lightmap that is loaded.
            if (SelectedOption != LightmapOption.LightMap1) return;

            if (chkShowTiles.IsChecked.Value) {
                light.DrawTilesImage(g, bounds);
            }
        }
        private void chkShowTiles_Checked(object sender, RoutedEventArgs e) {
            canvas.Refresh();
        }
    }
}
