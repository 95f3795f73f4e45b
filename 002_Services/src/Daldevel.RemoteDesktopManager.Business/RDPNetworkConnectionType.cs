namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Remote Desktop network kind (the values of the "connection type" setting).
	/// </summary>
	public enum RDPNetworkConnectionType
	{
		Modem = 1,
		LowSpeedBroadband = 2,
		Satellite = 3,
		HighSpeedBroadband = 4,
		WAN = 5,
		LAN = 6,
		AutoDetect = 7
	}
}
