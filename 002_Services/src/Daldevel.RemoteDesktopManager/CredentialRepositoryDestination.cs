namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which credentials of an entry a credential repository fills.
	/// </summary>
	public enum CredentialRepositoryDestination
	{
		Default,
		Vpn,
		Gateway,
		DataEntry,
		PuttyProxy
	}
}
