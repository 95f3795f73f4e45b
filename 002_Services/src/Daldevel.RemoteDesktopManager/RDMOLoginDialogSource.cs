using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDMOLoginDialogSource
	{
		Backup,
		CustomInstaller,
		DataSource,
		None
	}
}
