namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Program that opens the VPN of an entry.
	/// </summary>
	public enum VPNApplication
	{
		None,
		Custom = 1,
		Existing = 2,
		Cisco = 3,
		TheGreenBow = 4,
		FortinetFortiClient = 5,
		PaloAlto = 6,
		SonicWall = 7,
		ExistingSession = 8,
		CheckPoint = 9,
		OpenVPN = 10,
		Juniper = 11,
		RdmAgent = 12
	}
}
