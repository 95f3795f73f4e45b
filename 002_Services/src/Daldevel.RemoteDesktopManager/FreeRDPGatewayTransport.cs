namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How a FreeRDP session reaches its RD Gateway (Default: the one the gateway offers).
	/// </summary>
	public enum FreeRDPGatewayTransport
	{
		Default
	}
}
