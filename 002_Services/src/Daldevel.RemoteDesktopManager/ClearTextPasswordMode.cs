namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Where the clear-text copy of an entry password comes from.
	/// </summary>
	public enum ClearTextPasswordMode
	{
		None,
		Connection,
		DataSource
	}
}
