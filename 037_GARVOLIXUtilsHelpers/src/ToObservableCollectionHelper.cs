/*
 * Extension method copying a list's items, in their order, into a new ObservableCollection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GARVOLIX.Utils.Helpers
{
    public static class ObservableCollectionHelper
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this List<T> list) where T:class
        {
            ObservableCollection<T> temp = new ObservableCollection<T>();

            // A null list throws NullReferenceException here; an empty list yields an empty
            // collection.
            foreach (T item in list)
                temp.Add(item);

            return temp;
        }
    }
}
