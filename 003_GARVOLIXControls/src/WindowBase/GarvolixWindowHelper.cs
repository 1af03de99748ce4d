/*
 * WPF window helpers: style lookup by resource key, brush parsing from a colour string, and native
 * handle retrieval.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace GARVOLIX.Controls.WindowBase {
  public static class GarvolixWindowHelper
  {
    public static Style GetStyle(this Window window, string name)
    {
      try
      {
        return (Style)window.FindResource(name);
      }
      catch
      {
        // Any failure, such as a missing key or a resource that is not a Style, returns null, so
        // callers must check for it.
        return null;
      }
    }

    public static Brush GetBrush(string color)
    {
      var brushConverter = new BrushConverter();
      // Unparseable colour strings throw here, because nothing catches them.
      return (Brush)brushConverter.ConvertFromString(color);
    }

    public static System.IntPtr GetWindowHandle(this Window window) {
      var interopHelper = new WindowInteropHelper(window);
      // Zero until the window's native source has been created.
      return interopHelper.Handle;
    }
  }
}
