using System.Collections.Generic;

namespace GARVOLIX.Utils.Helpers
{
    public static class CollectionHelper
    {
        /// <summary>
        /// Adds the items one by one at the end of any collection (an ObservableCollection raises
        /// one change per item), in their order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
