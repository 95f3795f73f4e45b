using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An ordered list of items.
	/// </summary>
	public class ItemList<T> : Collection<T>
	{
		/// <summary>
		/// Adds the items in order (nothing for null).
		/// </summary>
		public void AddRange(IEnumerable<T> items)
		{
			if (items == null)
			{
				return;
			}

			foreach (T item in items)
			{
				Add(item);
			}
		}
	}
}
