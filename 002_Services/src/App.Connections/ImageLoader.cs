using System.Collections.Generic;

namespace App.Connections
{
	/// <summary>
	/// Loads the program's images by key (see ImageKeys); the same key gives the same image object.
	/// </summary>
	public static class ImageLoader
	{
		private static readonly Dictionary<string, ImageResource> cache = new Dictionary<string, ImageResource>();

		public static ImageResource LoadImage(string key)
		{
			key = key ?? string.Empty;
			lock (cache)
			{
				ImageResource image;
				if (!cache.TryGetValue(key, out image))
				{
					image = new ImageResource(key);
					cache.Add(key, image);
				}

				return image;
			}
		}
	}
}
