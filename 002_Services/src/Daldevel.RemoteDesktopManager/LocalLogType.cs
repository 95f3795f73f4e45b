using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum LocalLogType
	{
		Error,
		Exception,
		Information
	}
}
