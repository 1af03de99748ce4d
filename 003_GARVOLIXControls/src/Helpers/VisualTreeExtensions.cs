using System;
using System.Windows;
using System.Windows.Media;

namespace GARVOLIX.Controls.Helpers
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Finds the visual descendant.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element">The element.</param>
        /// <returns>if found returns matching</returns>
        public static T GetDescendant<T>(this Visual element, Func<T, bool> condition = null) where T : Visual
        {
            if (element == null)
                return null;

            var result = element as T;
            if (result != null)
            {
                if (condition == null || condition(result))
                    return result;

                // A type match that fails the condition is cleared, so the search goes on into the
                // children.
                result = null;
            }

            // Visual was not part of visual tree; force reloading of visual tree (xaml)
            var fe = element as FrameworkElement;
            if (fe != null)
            {
                // Applying the template builds templated children that may not exist yet, so they
                // can be searched.
                fe.ApplyTemplate();
            }

            var numChildren = VisualTreeHelper.GetChildrenCount(element);
            for (var idx = 0; idx < numChildren; idx++)
            {
                var child = VisualTreeHelper.GetChild(element, idx) as Visual;
                result = GetDescendant<T>(child, condition);
                if (result != null)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Performs an action on all the descendants of a visual element
        /// </summary>
        /// <typeparam name="T">The type of visual to recurse</typeparam>
        /// <param name="element">The parent visual</param>
        /// <param name="action">The action to perform on the descendants</param>
        public static int ForEachDescendants<T>(this Visual element, Action<T> action, Func<T, bool> condition = null) where T : Visual
        {
            if (element == null)
                return 0;

            int counter = 0;
            T result = element as T;
            if (result != null && (condition == null || condition(result)))
            {
                action(result);
                counter++;
            }

            // Reload visual tree (in the case of modal dialogs or
            // visuals that weren't part of the main visual tree)
            var fe = element as FrameworkElement;
            if (fe != null)
            {
                fe.ApplyTemplate();
            }

            int numChildren = VisualTreeHelper.GetChildrenCount(element);
            for (int idx = 0; idx < numChildren; idx++)
            {
                var child = VisualTreeHelper.GetChild(element, idx) as Visual;
                counter += ForEachDescendants<T>(child, action, condition);
            }

            return counter;
        }

    }
}
