namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Word document type.
	/// </summary>
	public class DocumentHandler3 : ConnectionItem
	{
		public DocumentHandler3()
			: base(DocumentConnectionType.Word, "Word document", new[] { "*.doc", "*.docx" }, false, true)
		{
		}
	}
}
