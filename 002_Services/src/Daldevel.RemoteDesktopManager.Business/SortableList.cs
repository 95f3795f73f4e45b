using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An item list that can be sorted and that hands out an array copy of its items, kept until the list changes.
	/// </summary>
	public class SortableList<T> : ItemList<T>
	{
		private readonly object cacheLock = new object();
		private T[] cachedArray;

		/// <summary>
		/// Sorts the items in place with the comparison.
		/// </summary>
		public void Sort(Comparison<T> comparison)
		{
			if (comparison == null)
			{
				throw new ArgumentNullException("comparison");
			}

			List<T> list = Items as List<T>;
			if (list != null)
			{
				list.Sort(comparison);
			}
			else
			{
				List<T> sorted = new List<T>(Items);
				sorted.Sort(comparison);
				for (int i = 0; i < sorted.Count; i++)
				{
					Items[i] = sorted[i];
				}
			}

			InvalidateCache();
		}

		/// <summary>
		/// The items as an array; the same array is returned until the list changes, so it must not be modified.
		/// </summary>
		public T[] GetCachedArray()
		{
			lock (cacheLock)
			{
				if (cachedArray == null)
				{
					cachedArray = new T[Count];
					CopyTo(cachedArray, 0);
				}

				return cachedArray;
			}
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			InvalidateCache();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			InvalidateCache();
		}

		protected override void SetItem(int index, T item)
		{
			base.SetItem(index, item);
			InvalidateCache();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			InvalidateCache();
		}

		private void InvalidateCache()
		{
			lock (cacheLock)
			{
				cachedArray = null;
			}
		}
	}
}
