/*
 * Null-safe emptiness checks for collections, adding many items to one, and an observable copy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZensaLix.Utils
{
	public static class CollectionUtils
	{
		public static bool IsEmpty(ICollection collection)
		{
			// A null collection counts as empty, so callers need no separate null check.
			return collection == null || collection.Count == 0;
		}

		public static bool IsNotEmpty(ICollection collection)
		{
			return !IsEmpty(collection);
		}

		public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
		{
			// The items are copied into a new collection, so later changes to the source are not
			// seen. A null source throws.
			return new ObservableCollection<T>(items);
		}

		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			// Each item goes through Add, so the target's own rules apply one by one. A null items
			// argument throws as soon as the loop starts.
			foreach (var item in items)
				collection.Add(item);
		}
	}
}
