namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Image document type.
	/// </summary>
	public class DocumentHandler6 : ConnectionItem
	{
		public DocumentHandler6()
			: base(DocumentConnectionType.Image, "Image", new[] { "*.png", "*.jpg", "*.jpeg", "*.gif", "*.bmp", "*.tif", "*.tiff" }, true, true)
		{
		}
	}
}
