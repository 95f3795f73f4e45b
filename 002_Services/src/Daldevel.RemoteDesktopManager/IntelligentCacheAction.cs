using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum IntelligentCacheAction
	{
		Delete,
		Deleted,
		NotSpecified,
		Remove,
		Update
	}
}
