using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ProxySettingType
	{
		Custom,
		IE,
		System
	}
}
