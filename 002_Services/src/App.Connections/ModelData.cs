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
	}
}
