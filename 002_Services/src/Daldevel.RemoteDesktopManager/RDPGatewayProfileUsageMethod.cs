namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Remote Desktop gateway profile usage (the values of the "gatewayprofileusagemethod" setting).
	/// </summary>
	public enum RDPGatewayProfileUsageMethod
	{
		Default = 0,
		Explicit = 1
	}
}
