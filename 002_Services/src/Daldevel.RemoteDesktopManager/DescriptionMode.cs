namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Where the description of an entry is kept.
	/// </summary>
	public enum DescriptionMode
	{
		NONE,
		RTF,
		URL
	}
}
