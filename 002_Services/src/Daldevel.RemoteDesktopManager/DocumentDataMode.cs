namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Where the content of a document entry is kept: a file path, the data source or an attachment.
	/// </summary>
	public enum DocumentDataMode
	{
		Link,
		Database,
		Connection
	}
}
