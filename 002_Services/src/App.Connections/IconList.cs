using System.Collections.ObjectModel;

namespace App.Connections
{
	/// <summary>
	/// A list of icons, each found by its index or by its key (IconCache.LargeImageList, SmallImageList).
	/// </summary>
	public class IconList : KeyedCollection<string, ImageResource>
	{
		protected override string GetKeyForItem(ImageResource item)
		{
			return item.Key;
		}
	}
}
