using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObveRia.Extensions
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one at the end of the collection.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }
    }
}
