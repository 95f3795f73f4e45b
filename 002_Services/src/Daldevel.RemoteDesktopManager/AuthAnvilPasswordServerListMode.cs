using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum AuthAnvilPasswordServerListMode
	{
		PersonalAndPrivate,
		PersonalOnly,
		PrivateOnly
	}
}
