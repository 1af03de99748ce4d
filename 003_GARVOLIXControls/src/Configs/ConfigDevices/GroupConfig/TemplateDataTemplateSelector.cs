/*
 * Chooses the template for each tree-list row from the container's resources:
 * TemplateTypeDataTemplate when the row object's type is exactly clGroupTemplateType, so
 * subclasses do not count, and TemplateDataTemplate otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid.TreeList;
using GARVOLIX.Client.Device.GroupConfig;

namespace GARVOLIX.Controls.Configs.ConfigDevices.GroupConfig
{
  internal class TemplateDataTemplateSelector : DataTemplateSelector
  {
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      var row = (TreeListRowData) item;
      var element = container as FrameworkElement;
      if(element != null)
      {
        if(row.Row.GetType() == typeof(clGroupTemplateType))
        {
          return (DataTemplate) element.FindResource("TemplateTypeDataTemplate");
        }else
          return (DataTemplate) element.FindResource("TemplateDataTemplate");
      }
      return null;
    }
  }
}
