using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static class ExpirationHelper
	{
	}
}
