using System;

namespace Daldevel.RemoteDesktopManager
{
	public static class PathUtils
	{
	}
}
