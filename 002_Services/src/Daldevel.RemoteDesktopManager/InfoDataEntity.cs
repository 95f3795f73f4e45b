using System;

namespace Daldevel.RemoteDesktopManager
{
	public class InfoDataEntity<T>
	{
	}
}
