namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Pdf document type.
	/// </summary>
	public class DocumentHandler2 : ConnectionItem
	{
		public DocumentHandler2()
			: base(DocumentConnectionType.Pdf, "PDF document", new[] { "*.pdf" }, true, true)
		{
		}
	}
}
