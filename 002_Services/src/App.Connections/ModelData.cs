using System.Drawing;
using System.IO;

namespace App.Connections
{
	/// <summary>
	/// Reads the images of the program's files (Serialization2.GetService&lt;ModelData&gt;()).
	/// </summary>
	public class ModelData
	{
		/// <summary>
		/// The image of a file, named by the file's name.
		/// </summary>
		public ImageDocument LoadImage(string path)
		{
			byte[] data = File.ReadAllBytes(path);
			using (MemoryStream stream = new MemoryStream(data))
			using (Image image = Image.FromStream(stream))
			{
				return new ImageDocument(Path.GetFileNameWithoutExtension(path), data, image.Width, image.Height);
			}
		}

		/// <summary>
		/// The image read from a stream; it has no file, so its key is empty.
		/// </summary>
		public ImageDocument LoadImage(Stream stream)
		{
			using (MemoryStream copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				copy.Position = 0;
				using (Image image = Image.FromStream(copy))
				{
					return new ImageDocument(string.Empty, copy.ToArray(), image.Width, image.Height);
				}
			}
		}
	}
}
