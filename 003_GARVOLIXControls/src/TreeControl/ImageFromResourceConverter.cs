/*
 * Binding converter that turns an icon path into an image source. Empty, blank or non-string
 * values give null, so no image is shown. Other paths are looked up through the TreeImageHolder
 * instance, and the result is converted by TreeHelper.GetImageStream.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;

namespace GARVOLIX.Controls.TreeControl
{
    public class ImageFromResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            var bitmap = TreeImageHolder.Instance.GetIcon(path);
            return TreeHelper.GetImageStream(bitmap);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "";
        }
    }
}
