/*
 * Null-safe emptiness checks for collections.
 */
using System.Collections;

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
	}
}
