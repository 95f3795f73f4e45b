using System;

namespace Daldevel.RemoteDesktopManager
{
	public class CommandBuilder
	{
		protected virtual void AppendInfo(StringBuilder builder, OfflineMode offlineMode, string noConnectionMessage, string openDataSourceSettingsMessage, string onlineHelpMessage)
		{
		}
	}
}
