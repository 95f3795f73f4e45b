namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Rights that can be set on an entry or a folder.
	/// </summary>
	public enum SecurityRoleRight
	{
		AddConnection,
		AddCredential,
		CopyToClipboardCredential,
		DeleteConnection,
		DeleteCredential,
		EditConnection,
		Execute,
		ExportCredential
	}
}
