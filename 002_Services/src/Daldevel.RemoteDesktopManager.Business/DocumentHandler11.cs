namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Archive document type.
	/// </summary>
	public class DocumentHandler11 : ConnectionItem
	{
		public DocumentHandler11()
			: base(DocumentConnectionType.Archive, "Archive", new[] { "*.zip", "*.tar", "*.gz", "*.7z" }, false, true)
		{
		}
	}
}
