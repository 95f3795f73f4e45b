using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMOApplyLicenseResult
	{
		Failed
	}
}
