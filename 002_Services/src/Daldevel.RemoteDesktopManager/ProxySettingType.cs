namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which proxy the application uses for web requests.
	/// </summary>
	public enum ProxySettingType
	{
		System,
		IE,
		Custom
	}
}
