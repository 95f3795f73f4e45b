using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDMOSaveResult
	{
		AccessDenied,
		AlreadyExists,
		Error,
		InvalidData,
		LicenseExpired,
		MaximumReached,
		NotFound,
		Success
	}
}
