using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GARVOLIX.Utils.Helpers
{
    public static class EnumerableHelper
    {
        /// <summary>
        /// A new collection with the items of any sequence (a query, an array...) in their order;
        /// the items themselves are not copied. A List goes through ObservableCollectionHelper.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
