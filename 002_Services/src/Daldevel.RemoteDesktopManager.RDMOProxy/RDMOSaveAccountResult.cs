using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMOSaveAccountResult
	{
		Ok,
		UnableToSave
	}
}
