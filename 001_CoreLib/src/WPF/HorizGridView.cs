/*
 * Derives from ViewBase and adds no members or behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace CoreLib.WPF {
  public class HorizGridView : ViewBase {
    public HorizGridView() {
    }
  }
}
