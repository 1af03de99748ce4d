/*
 * Picks a grid column's DataTemplate by resource key: Custom columns use their SettingName, others
 * the name of their ColumnType value, followed by "ColumnTemplate", so a Date column looks up
 * "DateColumnTemplate".
 */
using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.ViewModels.Utilities
{
    public class ColumnTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var column = ((Column)item);

            var templateName = column.Settings == ColumnType.Custom ? column.SettingName : column.Settings.ToString();

            // The item must be a Column and the container a Control, or the casts throw;
            // FindResource also throws if no resource has that key.
            return (DataTemplate)(((Control)container).FindResource(templateName + "ColumnTemplate"));
        }
    }
}
