/*
 * Small sequence helpers: wrapping tree nodes in an observable collection and two equality tests
 * with different duplicate rules.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.Helpers
{
    public static class ListHelper
    {
        public static ObservableCollection<NodeViewData> ToObservableCollection(this IList<NodeViewData> list)
        {
            return new ObservableCollection<NodeViewData>(list);
        }

        /// <summary>
        /// Compares the two sequences as sets, ignoring order and repeat counts, so {1,1,2} equals
        /// {2,1}; a null sequence counts as empty.
        /// </summary>
        public static bool ListsEquals<T>(this IEnumerable<T> list1, IEnumerable<T> list2)
        {
            return new HashSet<T>(list1 ?? new List<T>()).SetEquals(list2 ?? new List<T>());
        }

        /// <summary>
        /// Compares the sequences as multisets by counting list1's items, then subtracting list2's;
        /// an item missing from list1 fails at once, and every count must end at zero, so {1,1,2}
        /// vs {2,1} is false.
        /// </summary>
        public static bool ScrambledEquals<T>(IEnumerable<T> list1, IEnumerable<T> list2)
        {
            var cnt = new Dictionary<T, int>();
            foreach (T s in list1.ToList())
            {
                if (cnt.ContainsKey(s))
                {
                    cnt[s]++;
                }
                else
                {
                    cnt.Add(s, 1);
                }
            }
            foreach (T s in list2.ToList())
            {
                if (cnt.ContainsKey(s))
                {
                    cnt[s]--;
                }
                else
                {
                    return false;
                }
            }
            return cnt.Values.All(c => c == 0);
        }
    }
}
