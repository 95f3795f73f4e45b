namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Rtf document type.
	/// </summary>
	public class DocumentHandler8 : ConnectionItem
	{
		public DocumentHandler8()
			: base(DocumentConnectionType.Rtf, "Rich text document", new[] { "*.rtf" }, true, true)
		{
		}
	}
}
