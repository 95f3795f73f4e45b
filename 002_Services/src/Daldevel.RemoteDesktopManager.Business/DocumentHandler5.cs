namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the PowerPoint document type.
	/// </summary>
	public class DocumentHandler5 : ConnectionItem
	{
		public DocumentHandler5()
			: base(DocumentConnectionType.PowerPoint, "PowerPoint presentation", new[] { "*.ppt", "*.pptx" }, false, true)
		{
		}
	}
}
