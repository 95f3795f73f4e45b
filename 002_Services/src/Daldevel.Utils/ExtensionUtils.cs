using System;
using System.Collections.Generic;

namespace Daldevel.Utils
{
	/// <summary>
	/// Sequence extension methods.
	/// </summary>
	public static class ExtensionUtils
	{
		/// <summary>
		/// Runs the action on each item (a null sequence has none) and returns the sequence.
		/// </summary>
		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			if (items == null)
			{
				return items;
			}

			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			foreach (T item in items)
			{
				action(item);
			}

			return items;
		}

		/// <summary>
		/// The items whose key was not met before, in order.
		/// </summary>
		public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			if (keySelector == null)
			{
				throw new ArgumentNullException("keySelector");
			}

			return DistinctByIterator(items, keySelector);
		}

		private static IEnumerable<T> DistinctByIterator<T, TKey>(IEnumerable<T> items, Func<T, TKey> keySelector)
		{
			HashSet<TKey> seen = new HashSet<TKey>();
			foreach (T item in items)
			{
				if (seen.Add(keySelector(item)))
				{
					yield return item;
				}
			}
		}
	}
}
