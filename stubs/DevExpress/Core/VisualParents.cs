// Stand-in for the VisualParents() extension of DevExpress.Xpf.Core.Native, which DownloadFastControl
// (part 003) calls to find the DateEdit that holds a clicked spin button.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Native
{
    public static class TreeHelperExtensions
    {
        /// <summary>
        /// The element's ancestors, nearest first: visual parents, or the logical parent where an
        /// element has no visual one.
        /// </summary>
        public static IEnumerable<DependencyObject> VisualParents(this DependencyObject element)
        {
            DependencyObject current = element == null ? null : GetParent(element);
            while (current != null)
            {
                yield return current;
                current = GetParent(current);
            }
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject parent = null;
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
                parent = VisualTreeHelper.GetParent(element);
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
