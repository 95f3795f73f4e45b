using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ValidateLicenseOnlineResult
	{
		False,
		NoResult,
		True,
		True_UnsupportedEdition
	}
}
