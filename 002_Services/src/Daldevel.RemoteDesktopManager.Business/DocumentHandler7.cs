namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Text document type.
	/// </summary>
	public class DocumentHandler7 : ConnectionItem
	{
		public DocumentHandler7()
			: base(DocumentConnectionType.Text, "Text document", new[] { "*.txt", "*.log" }, true, true)
		{
		}
	}
}
