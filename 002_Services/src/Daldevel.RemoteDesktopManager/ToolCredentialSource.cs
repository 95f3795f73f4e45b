namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which credentials a session tool uses.
	/// </summary>
	public enum ToolCredentialSource
	{
		ConnectionSetup,
		None
	}
}
