namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the KeePassItem document type.
	/// </summary>
	public class DocumentHandler10 : ConnectionItem
	{
		public DocumentHandler10()
			: base(DocumentConnectionType.KeePassItem, "KeePass item", new[] { "*.kdbx", "*.kdb" }, false, true)
		{
		}
	}
}
