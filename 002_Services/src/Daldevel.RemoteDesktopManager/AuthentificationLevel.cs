namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// RDP server authentication level (0: connect without warning, 1: do not connect, 2: warn).
	/// </summary>
	public enum AuthentificationLevel
	{
		Level0 = 0,
		Level1 = 1,
		Level2 = 2
	}
}
