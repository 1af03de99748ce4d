/*
 * A converter that inverts booleans in both directions and passes any other value through
 * unchanged. Because it is a MarkupExtension that returns itself, XAML can use it inline in a
 * binding without declaring it as a resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MessageBoxGARVOLIX.Controls.MessageBox.Converter
{
    /// <summary>
    /// Конвертер для окна экспорта
    /// </summary>
    public class ExportWindowConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// конвертация
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                return !(bool)value;
            }
            // Null and non-boolean values are returned unchanged.
            return value;
        }

        /// <summary>
        /// обратная конвертация
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                // Inverting again makes a two-way binding round-trip, so true becomes false and
                // back to true.
                return !(bool)value;
            }
            return value;
        }

        /// <summary>
        /// Провайдер значения
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each XAML use receives this same instance.
            return this;
        }
    }
}
