namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Html document type.
	/// </summary>
	public class DocumentHandler9 : ConnectionItem
	{
		public DocumentHandler9()
			: base(DocumentConnectionType.Html, "Web page", new[] { "*.htm", "*.html" }, true, true)
		{
		}
	}
}
