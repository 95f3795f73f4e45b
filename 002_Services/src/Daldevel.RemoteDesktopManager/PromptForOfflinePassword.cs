namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// When the offline password of a data source is asked for.
	/// </summary>
	public enum PromptForOfflinePassword
	{
		Never = 0,
		Always = 1
	}
}
