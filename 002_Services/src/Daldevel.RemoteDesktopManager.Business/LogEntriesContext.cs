using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class LogEntriesContext
	{
	}
}
