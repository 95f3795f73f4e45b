using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ToolCredentialSource
	{
		ConnectionSetup
	}
}
