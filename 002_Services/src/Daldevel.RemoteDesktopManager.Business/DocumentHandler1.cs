namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Other document type.
	/// </summary>
	public class DocumentHandler1 : ConnectionItem
	{
		public DocumentHandler1()
			: base(DocumentConnectionType.Other, "Other document", new[] { "*.*" }, false, true)
		{
		}
	}
}
