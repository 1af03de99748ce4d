using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.WindowStructureControls
{
  /// <summary>
  /// A decorator that does not have a size.
  /// </summary>
  public class NoSizeDecorator : Decorator
  {
    /// <summary>
    /// This reports zero size, so the child never makes the parent grow.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      base.Child.Measure(new Size(0, 0));
      return (new Size(0, 0));
    }
  }
}
