namespace App.Connections
{
	/// <summary>
	/// An image of the bundled image files (IconCache): its name, a hash of the name, and its large and small forms.
	/// </summary>
	public class CustomImage
	{
		public string ImageName { get; set; }

		public string ImageMD5 { get; set; }

		public ImageResource LargeImage { get; set; }

		public ImageResource SmallImage { get; set; }
	}
}
