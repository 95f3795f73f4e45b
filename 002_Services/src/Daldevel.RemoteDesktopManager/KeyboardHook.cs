namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Where Windows key combinations go during a remote desktop session; the values are those of the RDP "keyboardhook" setting.
	/// </summary>
	public enum KeyboardHook
	{
		InLocalComputer = 0,
		InRemoteComputer = 1,
		InLocalComputerWhileConnected = 2
	}
}
