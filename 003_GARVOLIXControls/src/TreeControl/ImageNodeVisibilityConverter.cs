/*
 * Multi-binding converter that decides whether a tree node's image element is shown. It takes the
 * element as values[0] and an icon path as values[1].
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GARVOLIX.ViewModels.Holders;

namespace GARVOLIX.Controls.TreeControl
{
    public class ImageNodeVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var frameworkElement = values[0] as FrameworkElement;
            var path = values[1] as string;
            // Collapsed when the first value is not a FrameworkElement or the path is blank.
            if (frameworkElement == null || string.IsNullOrWhiteSpace(path))
                return Visibility.Collapsed;

            // With no parameter, a path that resolves as a resource from the element collapses the
            // image. Any non-null parameter makes it visible, whatever the resources hold.
            var resource = frameworkElement.TryFindResource(path);
            if (resource != null && parameter == null)
                return Visibility.Collapsed;
            if (parameter != null)
                return Visibility.Visible;

            // Left with no parameter and no matching resource, the image is visible only when
            // TreeImageHolder returns an icon for the path.
            if (!string.IsNullOrWhiteSpace(path) && TreeImageHolder.Instance.GetIcon(path) != null)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
