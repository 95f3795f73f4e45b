namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a private vault.
	/// </summary>
	public enum PrivateVaultConnectionType
	{
		Password,
		DaldevelOnlineDrive
	}
}
