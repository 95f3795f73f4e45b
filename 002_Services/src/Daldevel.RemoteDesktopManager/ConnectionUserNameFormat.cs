using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ConnectionUserNameFormat
	{
		AtSignFormat,
		DomainBackSlashUsername,
		Username
	}
}
