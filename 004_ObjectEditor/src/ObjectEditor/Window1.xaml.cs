/*
 * Drives the main editor window. At load it reads the province table, the bounding-box table and a
 * full-detail lightmap. The left canvas shows the map at the lightmap chosen for the zoom level,
 * and hovering over it fills the location labels. Clicking picks the province under the cursor and
 * frames its padded block range in the secondary canvas. There the province's instances are drawn,
 * and they can be dragged, recentred, hidden or switched to another image before Save writes the
 * table. The click sets secondaryBounds and secondaryBlockBounds, and the painting, hit testing
 * and invalidation that follow all read them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using CoreLib.Graphics;
using CoreLib;
using MapUtility;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Panel = System.Windows.Forms.Panel;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;

namespace ObjectEditor
{
	/// <summary>
	/// Interaction logic for Window1.xaml
	/// </summary>
	public partial class Window1 : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Chooses between grayscale-colorscale drawing and per-province colouring in both paint
		/// handlers.
		/// </summary>
		private bool useColorscales;

		private bool showTiles;
		/// <summary>
		/// The zoom slider value that Button_Click maps to a lightmap.
		/// </summary>
		private int zoom;

		/// <summary>
		/// Both canvases are WinForms panels placed inside the XAML hosts. All drawing and mouse
		/// handling goes through their events rather than through WPF.
		/// </summary>
		public Window1()
		{
			InitializeComponent();
			this.Title = "ObjectEditor v" + AssemblyEx.GetVersion();

			canvas = new Panel();
			secondaryCanvas = new Panel();
			secondaryHost.Child = secondaryCanvas;
			host.Child = canvas;
			canvas.Paint += Canvas_Paint;
			canvas.MouseMove += Canvas_MouseMove;
			canvas.Click += Canvas_Click;

			secondaryCanvas.Paint += SecondaryCanvas_Paint;
			secondaryCanvas.MouseDown += SecondaryCanvas_MouseDown;
			secondaryCanvas.MouseUp += SecondaryCanvas_MouseUp;
			secondaryCanvas.MouseMove += SecondaryCanvas_MouseMove;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// The process is killed outright when the lightmap is missing. The log is saved first,
			// because Kill ends the process without running any further code.
			if (!System.IO.File.Exists(Settings.GamePath + "/map/lightmap1.tbl"))
			{
				MessageBox.Show("Lightmap1.tbl was not found. Check that GamePath in settings.txt is correct.\r\nThe program will now exit.");
				Log.WriteLine("Since lightmap1.tbl not found, now exiting. Searched path: " + Settings.GamePath + "/map/lightmap1.tbl");
				Log.Save();
				System.Diagnostics.Process.GetCurrentProcess().Kill();
			}

			Log.Write("Loading colorscales...");

			// The list order is the order the combo box offers.
			Colorscales = new List<MapUtility.Colorscales.Color>();
			Colorscales.Add(Lightmap.Colorscales.Plain);
			Colorscales.Add(Lightmap.Colorscales.Black);
			Colorscales.Add(Lightmap.Colorscales.Blue);
			Colorscales.Add(Lightmap.Colorscales.Border);
			Colorscales.Add(Lightmap.Colorscales.BorderOutline);
			Colorscales.Add(Lightmap.Colorscales.Brown);
			Colorscales.Add(Lightmap.Colorscales.DarkBlue);
			Colorscales.Add(Lightmap.Colorscales.DarkBrown);
			Colorscales.Add(Lightmap.Colorscales.DarkGray);
			Colorscales.Add(Lightmap.Colorscales.DarkGreen);
			Colorscales.Add(Lightmap.Colorscales.DarkOrange);
			Colorscales.Add(Lightmap.Colorscales.DarkRed);
			Colorscales.Add(Lightmap.Colorscales.DarkYellow);
			Colorscales.Add(Lightmap.Colorscales.Gray);
			Colorscales.Add(Lightmap.Colorscales.Green);
			Colorscales.Add(Lightmap.Colorscales.LightBlue);
			Colorscales.Add(Lightmap.Colorscales.LightBrown);
			Colorscales.Add(Lightmap.Colorscales.LightGray);
			Colorscales.Add(Lightmap.Colorscales.LightGreen);
			Colorscales.Add(Lightmap.Colorscales.LightOrange);
			Colorscales.Add(Lightmap.Colorscales.LightRed);
			Colorscales.Add(Lightmap.Colorscales.LightYellow);
			Colorscales.Add(Lightmap.Colorscales.Orange);
			Colorscales.Add(Lightmap.Colorscales.Red);
			Colorscales.Add(Lightmap.Colorscales.Water);
			Colorscales.Add(Lightmap.Colorscales.White);
			Colorscales.Add(Lightmap.Colorscales.Yellow);

			this.SelectedColor = Lightmap.Colorscales.Plain;
			Log.WriteLine("And successful!");

			// With only three lightmaps, zoom 4 has no map, so the slider stops at 3.
			if (!Settings.HasFourLightmaps)
			{
				sldZoom.Maximum = 3;
			}

			this.DataContext = this;
			this.Title = "ObjectEditor v" + AssemblyEx.GetVersion();
			var path = Settings.GamePath + "/map";
			Zoom = 1;
			// The full-detail map backs the secondary canvas and the tiles. The left canvas has no
			// map (small stays null) until Button_Click runs, so Canvas_Paint draws nothing before
			// then.
			large = new Lightmap(LightmapOption.LightMap1, path);
			large.LoadTileData();

			Log.WriteLine("Exiting Window_Loaded");
		}

		#region PropertyChanged
		public bool UseColorscales
		{
			get { return useColorscales; }
			set
			{
				if (useColorscales != value)
				{
					useColorscales = value;
					this.OnPropertyChanged("UseColorscales");
				}
			}
		}

		public bool ShowTiles
		{
			get { return showTiles; }
			set
			{
				if (showTiles != value)
				{
					showTiles = value;
					this.OnPropertyChanged("ShowTiles");
				}
			}
		}

		public List<MapUtility.Colorscales.Color> Colorscales
		{
			get;
			set;
		}

		/// <summary>
		/// Backed by the static Lightmap.Scales, so a change affects every Lightmap instance at
		/// once. A repaint is needed only when colorscale drawing is on and a map is shown.
		/// </summary>
		public MapUtility.Colorscales.Color SelectedColor
		{
			get
			{
				return MapUtility.Lightmap.Scales;
			}
			set
			{
				if (MapUtility.Lightmap.Scales != value)
				{
					MapUtility.Lightmap.Scales = value;
					this.OnPropertyChanged("Colorscales");
					if (small != null && UseColorscales)
					{
						canvas.Refresh();
						secondaryCanvas.Refresh();
					}
				}
			}
		}

		public int Zoom
		{
			get { return zoom; }
			set
			{
				if (zoom == value)
					return;
				zoom = value;
				this.OnPropertyChanged("Zoom");
			}
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(String info)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(info));
			}
		}
		#endregion

		private ProvinceEntry currentProvince;
		public ProvinceEntry CurrentProvince
		{
			get { return currentProvince; }
			set
			{
				if (currentProvince == value)
					return;
				currentProvince = value;
				this.OnPropertyChanged("CurrentProvince");
			}
		}

		/// <summary>
		/// Field initializers run before the constructor body. A BoundBox that cannot read its
		/// settings shuts the application down here.
		/// </summary>
		ProvinceTable provinces = new ProvinceTable(Settings.GamePath + "/db/province.csv");
		static Font font = new Font("Times New Roman", 11);
		static SolidBrush colorBrush = new SolidBrush(System.Drawing.Color.Black);
		static SolidBrush transparentBrush = new SolidBrush(System.Drawing.Color.Transparent);
		static Pen linePen = new Pen(System.Drawing.Color.Black);

		BoundBox boundBox = new BoundBox(Settings.GamePath + "/map/boundbox.tbl");
		Lightmap small, large;

		Panel canvas;
		Panel secondaryCanvas;

		/// <summary>
		/// The cursor is shifted by the secondary view's origin, so the labels report full-map
		/// coordinates.
		/// </summary>
		private void SecondaryCanvas_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (CurrentProvince == null)
				return;
			UpdateLocationData(large, secondaryCanvas, new Point(e.Location.X + secondaryBounds.X, e.Location.Y + secondaryBounds.Y));

			// if we're dragging an item
			if (currentObject != null)
			{
				// erase the old image
				var invalidationRegion = GetInvalidationArea(currentObject);

				// update the location
				currentObject.X = e.Location.X - this.secondaryCanvas.AutoScrollPosition.X - this.offsetFromCenter.X + this.secondaryBounds.X;
				// The instance position is the cursor minus the grab offset, converted to map
				// pixels by removing the scroll position and adding the view origin.
				currentObject.Y = e.Location.Y - this.secondaryCanvas.AutoScrollPosition.Y - this.offsetFromCenter.Y + this.secondaryBounds.Y;

				// and draw the new one
				System.Drawing.Rectangle pointRegion = new Rectangle();
				pointRegion.X = e.Location.X - this.offsetFromCenter.X + currentObject.XOffset;
				pointRegion.Y = e.Location.Y - this.offsetFromCenter.Y + currentObject.YOffset;
				pointRegion.Width = currentObject.Width;
				pointRegion.Height = currentObject.Height;

				// Invalidating both the old and the new area makes the next paint erase the image
				// at its previous place and draw it at the new one.
				this.secondaryCanvas.Invalidate(invalidationRegion);
				this.secondaryCanvas.Invalidate(pointRegion);
			}
		}
		private void SecondaryCanvas_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.currentObject = null;
		}
		/// <summary>
		/// Every shown instance is hit tested and the loop never breaks. When several opaque pixels
		/// lie under the cursor, the last instance in the province's order becomes the one dragged.
		/// </summary>
		private void SecondaryCanvas_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (CurrentProvince == null)
				return;

			foreach (var o in CurrentProvince)
			{
				if (o.Shown)
				{
					var point = secondaryCanvas.AutoScrollPosition;
					var region = new Rectangle(point.X - secondaryBounds.X + o.XOffset + o.X,
												secondaryCanvas.AutoScrollPosition.Y - secondaryBounds.Y + o.YOffset + o.Y,
												o.ReflectedPic.Width, o.ReflectedPic.Height);
					if (region.Contains(e.Location.X, e.Location.Y))
					{
						// Only non-transparent pixels grab an image, so clicks on its see-through
						// parts fall through.
						var c = o.ReflectedPic.GetPixel(e.Location.X - region.X, e.Location.Y - region.Y);
						if (c.A != 0)
						{
							currentObject = o;
							// The offset is measured from the image centre. For example, a region
							// at (100, 50) of size 40×20 clicked at (110, 55) gives (-10, -5).
							offsetFromCenter = new Point(e.Location.X - region.X - region.Width / 2, e.Location.Y - region.Y - region.Height / 2);
						}
					}
				}
			}
		}
		private void SecondaryCanvas_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Nothing is drawn until a province has been picked by Canvas_Click.
			if (large == null || CurrentProvince == null)
				return;

			
			// Set the scrolling size, this shouldn't be neccessary, but sometimes is.
			secondaryCanvas.AutoScrollMinSize = new Size(secondaryBounds.Width, secondaryBounds.Height);
			// Scroll the pointer to the correct point
			e.Graphics.TranslateTransform(secondaryCanvas.AutoScrollPosition.X, secondaryCanvas.AutoScrollPosition.Y);

			// Due to the scrollbar, our basic area is shifted by that much.
			// We need to shift it back.
			Rectangle adjustedValue = e.ClipRectangle;
			// The clip rectangle is in client coordinates. Removing the (negative) scroll position
			// turns it into view coordinates that match the translated Graphics.
			adjustedValue.Offset(-secondaryCanvas.AutoScrollPosition.X, -secondaryCanvas.AutoScrollPosition.Y);

			// draw map
			if (UseColorscales)
				large.DrawTrueColoredGrayscaleLayer(e.Graphics, adjustedValue, secondaryBlockBounds.X, secondaryBlockBounds.Y, secondaryBlockBounds.Right, secondaryBlockBounds.Bottom);
			else
				large.Draw<RgbData>(e.Graphics, adjustedValue, Lightmap.ColorByProvinceId, secondaryBlockBounds.X, secondaryBlockBounds.Y, secondaryBlockBounds.Right, secondaryBlockBounds.Bottom);
						
			// and tiles
			if (ShowTiles)
				large.DrawTilesImage(e.Graphics, adjustedValue, secondaryBlockBounds.X, secondaryBlockBounds.Y);

			// Instances are drawn relative to the view origin. The transform already applies the
			// scroll, so only secondaryBounds is subtracted.
			foreach(var o in CurrentProvince)
			{
				if (o.Shown)
				{
					var x = o.X - secondaryBounds.X + o.XOffset;
					var y = o.Y - secondaryBounds.Y + o.YOffset;
					e.Graphics.DrawImageUnscaled(o.ReflectedPic, x, y);
				}
			}


			// Rectangle is a struct, so Offset changes only this local copy and leaves the
			// BoundBox table unchanged.
			var bounds = boundBox[CurrentProvince.ID];
			bounds.Offset(-secondaryBounds.X, -secondaryBounds.Y);
			e.Graphics.DrawRectangle(linePen, bounds);
		}

		private void Canvas_Click(object sender, EventArgs e)
		{
			// lblOwnerId stays empty until UpdateLocationData has found a leaf under the cursor,
			// and a click before that clears the selection.
			if (this.lblOwnerId.Text == "")
			{
				this.CurrentProvince = null;
				this.secondaryCanvas.Refresh();
				return;
			}

			// The clicked province is the owner last written to the label by hovering over either
			// canvas.
			this.CurrentProvince = provinces.FindByID(int.Parse(lblOwnerId.Text));

			var bounds = boundBox[this.CurrentProvince.ID];
			int left = bounds.X / Global.BlockWidth;
			int top = bounds.Y / Global.BlockHeight;
			int right = bounds.Right / Global.BlockWidth;
			int bottom = bounds.Bottom / Global.BlockHeight;

			// The province is padded by one block on each side, then clamped to the map. For
			// example, with a 32-pixel block and bounds.X of 100, left becomes 3 and then 2.
			left--;
			top--;
			right++;
			bottom++;

			if (left < 0)
				left = 0;
			if (top < 0)
				top = 0;

			if (right > large.Width)
				right = large.Width;
			if (bottom > large.Height)
				bottom = large.Height;

			secondaryBlockBounds = Rectangle.FromLTRB(left, top, right, bottom);
			// Pixel bounds are the block bounds times the block size. Their top-left corner is the
			// origin that every secondary-canvas coordinate is measured from.
			secondaryBounds = Rectangle.FromLTRB(left * Global.BlockWidth, top * Global.BlockHeight, right * Global.BlockWidth, bottom * Global.BlockHeight);
			secondaryCanvas.Refresh();
		}

		private void UpdateLocationData(Lightmap map, Panel canvas, Point location)
		{
			if (map == null)
				return;
			// Translate the scroll point into normal coordinates and align with our image.
			int realX = -canvas.AutoScrollPosition.X + location.X;
			int realY = -canvas.AutoScrollPosition.Y + location.Y;
			lblLocation.Text = string.Format("({0}, {1})",
				realX.ToString(),
				realY.ToString());

			lblBlkLoc.Text = string.Format("({0}, {1})",
				(realX / Global.BlockWidth).ToString(),
				(realY / Global.BlockHeight).ToString());

			// The block is decompressed only for this lookup. DiscardData at the end frees its
			// data again once the labels are filled.
			var block = map[realX / Global.BlockWidth, realY / Global.BlockHeight];
			block.EnsureDecompressed();

			var leaf = block.FindCoordinates(realX, realY);
			if (leaf == null)
				return;
			
			// The owner label is what Canvas_Click later parses to choose the province.
			lblOwnerId.Text = leaf.OwnerId.OwnerId.ToString();
			lblGrayscale.Text = leaf.GrayscaleColor.ToString();
			lblIsBorder.Text = leaf.OwnerId.IsBorder.ToString();
			if (leaf.OwnerId.IsBorder)
			{
				lblBorderInfo.Text = String.Format("IsTypeOne={0}, Other={1}", leaf.OwnerId.IsTypeOne.ToString(), leaf.OwnerId.OtherOwner.ToString());
				lblBorderInfo.Visibility = System.Windows.Visibility.Visible;
			}
			else
				lblBorderInfo.Visibility = System.Windows.Visibility.Collapsed;

			block.DiscardData();
		}

		private void Canvas_MouseMove(object sender, MouseEventArgs e)
		{
			UpdateLocationData(small, canvas, e.Location);
		}
		private void Canvas_Paint(object sender, PaintEventArgs e)
		{
			if (small == null)
				return;

			// Scroll the pointer to the correct point
			e.Graphics.TranslateTransform(canvas.AutoScrollPosition.X, canvas.AutoScrollPosition.Y);

			// Due to the scrollbar, our basic area is shifted by that much.
			// We need to shift it back.
			Rectangle adjustedValue = e.ClipRectangle;
			adjustedValue.X = adjustedValue.X - canvas.AutoScrollPosition.X;
			adjustedValue.Y = adjustedValue.Y - canvas.AutoScrollPosition.Y;

			// draw the correct map
			if (UseColorscales)
				small.DrawTrueColoredGrayscaleLayer(e.Graphics, adjustedValue);
			else
				small.Draw<RgbData>(e.Graphics, adjustedValue, Lightmap.ColorByProvinceId);
		}

		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var b = sender as ComboBox;
			if (b.SelectedItem == null)
				return;

			this.SelectedColor = b.SelectedItem as MapUtility.Colorscales.Color;
		}

		private void Host_KeyDown(object sender, KeyEventArgs e)
		{
			MoveMapByKeys(canvas, e);
		}

		private void SecondaryHost_KeyDown(object sender, KeyEventArgs e)
		{
			MoveMapByKeys(secondaryCanvas, e);
		}

		/// <summary>
		/// The scroll position is read as negative values but must be set as positive ones, hence
		/// the negation. Each arrow key moves the view by 50 pixels.
		/// </summary>
		private void MoveMapByKeys(Panel canvas, System.Windows.Input.KeyEventArgs e)
		{
			Point pt = new System.Drawing.Point(-canvas.AutoScrollPosition.X, -canvas.AutoScrollPosition.Y);
			if (e.Key == System.Windows.Input.Key.Down)
				pt.Y += 50;
			else if (e.Key == Key.Up)
				pt.Y -= 50;
			else if (e.Key == Key.Left)
				pt.X -= 50;
			else if (e.Key == Key.Right)
				pt.X += 50;

			canvas.AutoScrollPosition = pt;
			// Marking the key handled stops WPF from routing the arrow key any further.
			e.Handled = true;
		}

		/// <summary>
		/// Reads the checkbox directly instead of the ShowTiles property, and draws the tiles with
		/// the secondary view's block origin.
		/// </summary>
		private void UpdateTiles(Graphics g, Rectangle bounds)
		{
			if (chkShowTiles.IsChecked.Value)
				large.DrawTilesImage(g, bounds, secondaryBlockBounds.X, secondaryBlockBounds.Y);
		}

		private void ShowTiles_CheckChanged(object sender, RoutedEventArgs e)
		{
			this.secondaryCanvas.Refresh();
		}

		/// <summary>
		/// The checkbox row's DataContext is the instance itself. Invalidating its area makes the
		/// next paint draw or erase it according to Shown.
		/// </summary>
		private void ShownChanged(object sender, RoutedEventArgs e)
		{
			var c = (CheckBox)sender;
			var o = (ViewableInstance)c.DataContext;
			this.secondaryCanvas.Invalidate(GetInvalidationArea(o));
		}

		private void Recenter(object sender, RoutedEventArgs e)
		{
			var b = (Button)sender;
			var bounds = boundBox[CurrentProvince.ID];
			var o = (ViewableInstance)b.DataContext;
			var invalidationRegion = GetInvalidationArea(o);

			// The instance moves to the centre of the province's bounding box. For example, bounds
			// (100, 200)–(300, 260) give X 200 and Y 230.
			o.X = bounds.Left + bounds.Width / 2;
			o.Y = bounds.Top + bounds.Height / 2;

			var newRegion = GetInvalidationArea(o);

			this.secondaryCanvas.Invalidate(invalidationRegion);
			this.secondaryCanvas.Invalidate(newRegion);
		}

		/// <summary>
		/// Converts an instance's map position to client coordinates. It subtracts the view origin,
		/// adds the scroll position and the image offset, and takes its size from the entry for the
		/// current Index.
		/// </summary>
		private Rectangle GetInvalidationArea(ViewableInstance instance)
		{
			return new Rectangle(instance.X - secondaryBounds.X + secondaryCanvas.AutoScrollPosition.X + instance.XOffset,
										instance.Y - secondaryBounds.Y + secondaryCanvas.AutoScrollPosition.Y + instance.YOffset,
										instance.Width, instance.Height);
		}

		private void Save(object sender, RoutedEventArgs e)
		{
			provinces.Save();
		}

		private void LeftImage(object sender, RoutedEventArgs e)
		{
			ChangeImage(sender, -1);
		}

		private void RightImage(object sender, RoutedEventArgs e)
		{
			ChangeImage(sender, +1);
		}

		/// <summary>
		/// Cycles the image index with wrap-around. Index 0 with -1 becomes Images.Length - 1, and
		/// Images.Length becomes 0.
		/// </summary>
		private void ChangeImage(object sender, int addValue)
		{
			var b = (Button)sender;
			var o = (ViewableInstance)b.DataContext;

			int value = o.Index + addValue;
			if (value < 0)
				value = o.Source.Images.Length - 1;
			else if (value >= o.Source.Images.Length)
				value = 0;
			o.Index = value;

			// this really just effects the second canvas
			var region = new Rectangle(o.X - secondaryBounds.X + secondaryCanvas.AutoScrollPosition.X + o.XOffset,
									   o.Y - secondaryBounds.Y + secondaryCanvas.AutoScrollPosition.Y + o.YOffset,
									   o.Width, o.Height);
			this.secondaryCanvas.Invalidate(region);
		}

		/// <summary>
		/// currentObject is set only between a mouse down on an opaque pixel and the next mouse up.
		/// offsetFromCenter holds the grab point relative to the image centre.
		/// </summary>
		ViewableInstance currentObject;
		Point offsetFromCenter;
		/// <summary>
		/// secondaryBounds is in pixels and secondaryBlockBounds in blocks. Both describe the same
		/// padded area chosen by Canvas_Click.
		/// </summary>
		Rectangle secondaryBounds, secondaryBlockBounds;

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			LightmapOption option = LightmapOption.LightMap1;

			// Higher zoom selects a lower-numbered lightmap, reaching LightMap1 at zoom 3 with
			// three maps or at zoom 4 with four. Any other value keeps LightMap1.
			switch (zoom)
			{
				case 1:
					if (Settings.HasFourLightmaps)
						option = LightmapOption.LightMap4;
					else
						option = LightmapOption.LightMap3;
					break;
				case 2:
					if (Settings.HasFourLightmaps)
						option = LightmapOption.LightMap3;
					else
						option = LightmapOption.LightMap2;
					break;
				case 3:
					if (Settings.HasFourLightmaps)
						option = LightmapOption.LightMap2;
					else
						option = LightmapOption.LightMap1;
					break;
				case 4:
					option = LightmapOption.LightMap1;
					break;
			}

			// Create a new lightmap, unless required not to
			if (option == large.options)
				small = large;
			else
				small = new Lightmap(option, Settings.GamePath + "/map");

			// A previous width of 0 means no map was shown yet, so there is no scroll position to
			// carry over.
			var previousScrollValue = canvas.AutoScrollMinSize;
			canvas.AutoScrollMinSize = new Size(small.Width * Global.BlockWidth, small.Height * Global.BlockHeight);

			if (previousScrollValue.Width != 0)
			{
				// Compute the ratio
				double ratio = (double)canvas.AutoScrollMinSize.Width / previousScrollValue.Width;
				// Compute where we are re-scrolled to
				Point newPosition = new Point((int)(-canvas.AutoScrollPosition.X * ratio), (int)(-canvas.AutoScrollPosition.Y * ratio));

				// The rescaled position keeps the same relative place. For example, a width going
				// from 1000 to 2000 moves a scroll of 300 to 600, clamped so the view does not run
				// past the map's far edge.
				if (newPosition.X > canvas.AutoScrollMinSize.Width - canvas.Width)
					newPosition.X = canvas.AutoScrollMinSize.Width - canvas.Width;
				if (newPosition.Y > canvas.AutoScrollMinSize.Height - canvas.Height)
					newPosition.Y = canvas.AutoScrollMinSize.Height - canvas.Height;
				// We need the negative version to re-scroll
				canvas.AutoScrollPosition = newPosition;
			}

			// and redraw next time
			canvas.Refresh();
			secondaryCanvas.Refresh();
		}
	}
}
