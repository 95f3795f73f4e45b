namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Error codes the SSH terminal view reports.
	/// </summary>
	public enum SshTerminalConnectionEventCode
	{
		None,
		FatalError,
		TunnelFailed,
		ConnectionFailed,
		PasswordAuthenticationDenied,
		PrivateKeyDenied
	}
}
