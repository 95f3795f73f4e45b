using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DataEntryAction
	{
		Connect,
		ExecuteAndManageCredentials,
		ExecuteAndPostFormFill,
		ExecuteAndPreFormFill,
		NativePostFormFill,
		Nothing,
		OpenUrl
	}
}
