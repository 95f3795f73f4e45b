using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum VPNMode
	{
		Automatic,
		Connection,
		CustomCommands,
		DetectNetworkAdapter,
		None,
		OpenIfHostUnreachable,
		Prompt,
		PromptIfHostUnreachable,
		StaticRouting
	}
}
