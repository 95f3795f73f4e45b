namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which Daldevel client application runs (told to the servers at login).
	/// </summary>
	public enum ApplicationProduct
	{
		RemoteDesktopManager,
		PasswordVaultManager
	}
}
