using System.Windows;
using System.Windows.Controls;
using GARVOLIX.ViewModels.AppMenuItems;

namespace GARVOLIX.Controls.WindowStructureControls
{
  /// <summary>
  /// A data template selector that selects a data template depending of the application menu item type.
  /// </summary>
  public class AppMenuItemContainerTemplateSelector : DataTemplateSelector
  {
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      BaseAppMenuItemVm baseVm = (BaseAppMenuItemVm)item;
      FrameworkElement presenter = container as FrameworkElement;

      // Templates are looked up from the container's resources. Without a FrameworkElement
      // container, no template is chosen. FindResource throws if the key is missing.
      if (presenter != null)
      {
        // This is an exact type match, so subclasses of SeparatorAppMenuItemVm get the default
        // template.
        if (baseVm.GetType() == typeof(SeparatorAppMenuItemVm))
          return (DataTemplate)presenter.FindResource("SeparatorAppMenuItemVm_DataTemplate");

        return (DataTemplate)presenter.FindResource("DefaultAppMenuItemVm_DataTemplate");
      }

      return null;
    }
  }
}
