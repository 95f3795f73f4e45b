namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// When the VPN of an entry is opened.
	/// </summary>
	public enum VPNMode
	{
		None,
		Automatic,
		Connection,
		Prompt,
		OpenIfHostUnreachable,
		PromptIfHostUnreachable,
		DetectNetworkAdapter,
		StaticRouting,
		CustomCommands
	}
}
