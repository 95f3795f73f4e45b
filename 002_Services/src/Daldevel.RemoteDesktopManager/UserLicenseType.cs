using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum UserLicenseType
	{
		ApplicationSerial
	}
}
