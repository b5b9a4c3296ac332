/*
 * Null-safe emptiness checks for collections, and adding many items to one.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZensaLix.Utils
{
	public static class CollectionUtils
	{
		public static bool IsEmpty(ICollection collection)
		{
			return collection == null || collection.Count == 0;
		}

		public static bool IsNotEmpty(ICollection collection)
		{
			return !IsEmpty(collection);
		}

		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items)
				collection.Add(item);
		}
	}
}
