namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How imported entries are merged into the data source.
	/// </summary>
	public enum ImportMode
	{
		Default = 0,
		Fallback
	}
}
