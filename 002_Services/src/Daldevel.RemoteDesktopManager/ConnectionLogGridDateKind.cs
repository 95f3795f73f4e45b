using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ConnectionLogGridDateKind
	{
		Local,
		LocalToday,
		Relative,
		Universal
	}
}
