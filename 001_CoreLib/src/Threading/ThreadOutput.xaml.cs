using System.Windows;
using System.Windows.Controls;

namespace CoreLib.Threading
{
	/// <summary>
	/// Interaction logic for ThreadOutput.xaml
	/// </summary>
	public partial class ThreadOutput : UserControl
	{
		public ThreadOutput()
		{
			InitializeComponent();
		}

		public System.Threading.Thread TrackingThread { get; set; }

		/// <summary>
		/// The orientation of the control's own stack panel.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return stack.Orientation;
			}
			set
			{
				stack.Orientation = value;
			}
		}
	}
}
