namespace App.Connections
{
	/// <summary>
	/// An image of the program, named by its key. The program ships no image files, so images are blank.
	/// </summary>
	public class ImageResource
	{
		public ImageResource(string key)
		{
			Key = key ?? string.Empty;
		}

		public string Key { get; private set; }

		public override string ToString()
		{
			return Key;
		}
	}
}
