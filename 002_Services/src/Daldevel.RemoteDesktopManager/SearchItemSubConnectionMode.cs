namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Whether a smart search also looks at the sub connections of the entries.
	/// </summary>
	public enum SearchItemSubConnectionMode
	{
		All,
		OnlyConnections
	}
}
