using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMODeleteResult
	{
		Deleted,
		Ok,
		UnableToDelete
	}
}
