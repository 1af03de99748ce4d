using System.Windows;
using System.Windows.Media;

namespace GARVOLIX.Utils.VisualHelpers
{
    public static class VisualTreeHelpers
    {
        /// <summary>
        /// The first element of type T below the element in the visual tree (searched depth
        /// first, children in order), or null when there is none.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;

            var count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
