/*
 * Wraps a ViewableObject for display in the editor. Position, visibility and the chosen image
 * index are stored per instance and raise change notifications through PropertyChangedNotifier.
 * The name, picture, size and offset are read live from the source's arrays at the current Index.
 */
using System;
using CoreLib;
using System.Drawing;

namespace ObjectEditor
{
	public class ViewableInstance : PropertyChangedNotifier
	{
		public ViewableInstance(ViewableObject source)
		{
			this.Source = source;
			// A new instance starts visible, at (0, 0), showing image 0.
			this.Shown = true;
		}

		public ViewableObject Source
		{
			get;
			private set;
		}

		public string ReflectedName
		{
			get { return this.Source.Name; }
		}

		public Bitmap ReflectedPic
		{
			get { return this.Source.Images[index]; }
		}

		private bool shown;
		public bool Shown
		{
			get { return shown; }
			set
			{
				if (shown == value)
					return;
				shown = value;
				this.NotifyPropertyChanged("Shown");
			}
		}

		private int x;
		public int X
		{
			get { return x; }
			set
			{
				if (x == value)
					return;
				x = value;
				this.NotifyPropertyChanged("X");
			}
		}

		private int y;
		public int Y
		{
			get { return y; }
			set
			{
				if (y == value)
					return;
				y = value;
				this.NotifyPropertyChanged("Y");
			}
		}

		/// <summary>
		/// Index must stay within the Source arrays, because the picture, size and offset getters
		/// index them directly; ChangeImage in the window wraps it into range.
		/// </summary>
		private int index;
		public int Index
		{
			get { return index; }
			set
			{
				if (index == value)
					return;
				index = value;
				this.NotifyPropertyChanged("Index");
			}
		}

		#region Dependent Instances
		public int Width
		{
			get { return Source.Sizes[index].X; }
		}

		public int Height
		{
			get { return Source.Sizes[index].Y; }
		}

		public int XOffset
		{
			get { return Source.Offsets[index].X; }
		}

		public int YOffset
		{
			get { return Source.Offsets[index].Y; }
		}

		/// <summary>
		/// True when there is more than one image to cycle through, for example Images.Length of 3
		/// gives true.
		/// </summary>
		public bool MultipleImages
		{
			get { return Source.Images.Length > 1; }
		}
		#endregion
	}
}
