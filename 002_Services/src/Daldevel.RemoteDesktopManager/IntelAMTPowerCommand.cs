namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The power commands sent to an Intel AMT machine.
	/// </summary>
	public enum IntelAMTPowerCommand
	{
		PowerOn,
		PowerOff,
		HardCycle,
		Reset
	}
}
