/*
 * Converts a bool to Visibility for XAML bindings: true gives Visible and false gives Collapsed.
 * ConvertBack returns the value unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace GARVOLIX.Controls.Player.TimePanel.Convertor
{
    public class TimeControlVisibilityConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return bool.Parse(value.ToString()) ? Visibility.Visible : Visibility.Collapsed;
            }
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Returning itself lets the converter be written inline as a markup extension in XAML,
        /// with no resource declaration.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
