namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// How the content of a document is stored with its row.
	/// </summary>
	public enum AttachmentFlags
	{
		None = 0,
		Synchronous = 1
	}
}
