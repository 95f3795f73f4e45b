using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMOSaveBackupResult
	{
		Error,
		NotSaved,
		UnableToSave,
		UnableToSaveNotFound
	}
}
