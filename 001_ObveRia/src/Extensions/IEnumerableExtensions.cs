/*
 * Wraps any sequence in a new ObservableCollection, filling it through an AddRange extension so
 * bound views can watch later changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObveRia.Extensions {
    public static class IEnumerableExtensions {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items) {
            ObservableCollection<T> c = new ObservableCollection<T>();
            c.AddRange(items);
            return c;
        }
    }
}
