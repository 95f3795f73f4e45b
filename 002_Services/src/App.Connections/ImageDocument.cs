namespace App.Connections
{
	/// <summary>
	/// An image with its content: the bytes of its file (PNG, BMP...) and its size in pixels.
	/// </summary>
	public class ImageDocument : ImageResource
	{
		public ImageDocument(string key, byte[] data, int width, int height)
			: base(key)
		{
			Data = data;
			Width = width;
			Height = height;
		}

		public byte[] Data { get; private set; }

		public int Width { get; private set; }

		public int Height { get; private set; }
	}
}
