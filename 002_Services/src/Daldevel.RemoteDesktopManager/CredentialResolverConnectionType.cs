using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum CredentialResolverConnectionType
	{
		None,
		SshKey,
		VmwarePersonalAccount
	}
}
