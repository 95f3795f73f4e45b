using System;

namespace Daldevel.RemoteDesktopManager
{
	public class SessionToolConnectionType
	{
	}
}
