namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Remote Desktop gateway usage (the values of the "gatewayusagemethod" setting).
	/// </summary>
	public enum RDPGatewayUsageMethod
	{
		Never = 0,
		Always = 1,
		Detect = 2,
		Default = 3,
		Bypass = 4
	}
}
