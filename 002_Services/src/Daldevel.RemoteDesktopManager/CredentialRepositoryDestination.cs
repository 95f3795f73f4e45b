using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum CredentialRepositoryDestination
	{
		DataEntry,
		Default,
		Gateway,
		PuttyProxy,
		Vpn
	}
}
