// Stand-in for DevExpress.Xpf.Editors.Helpers as the GARVOLIX views use it: the ForEach extension
// over any sequence (List<T>.ForEach covers lists only).
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.Editors.Helpers
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each element in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
