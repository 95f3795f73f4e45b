using System.IO;

namespace App.Connections
{
	/// <summary>
	/// Loads an image from its bytes (an add-on's image in the add-on catalogue). The program shows no images, so
	/// the image is blank; an empty stream gives none.
	/// </summary>
	public static class ImageLoader2
	{
		public static ImageResource FromStream(Stream stream)
		{
			if (stream == null || stream.Length == 0)
			{
				return null;
			}

			return new ImageResource(string.Empty);
		}
	}
}
