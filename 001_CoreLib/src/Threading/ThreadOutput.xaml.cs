using System.Windows;
using System.Windows.Controls;

namespace CoreLib.Threading
{
	/// <summary>
	/// Interaction logic for ThreadOutput.xaml
	/// </summary>
	public partial class ThreadOutput : UserControl
	{
		/// <summary>
		/// An empty control; the constructor does not call InitializeComponent.
		/// </summary>
		public ThreadOutput()
		{
		}
	}
}
