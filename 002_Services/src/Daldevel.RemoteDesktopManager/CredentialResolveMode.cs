using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum CredentialResolveMode
	{
		FileSystem,
		Silent
	}
}
