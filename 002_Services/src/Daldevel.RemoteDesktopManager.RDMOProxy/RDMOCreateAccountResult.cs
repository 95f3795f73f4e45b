using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMOCreateAccountResult
	{
		Error,
		UnableToCreate
	}
}
