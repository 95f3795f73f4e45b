namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What a VPN program reports when it opens a VPN.
	/// </summary>
	public class HostAvailabilityResult
	{
		public HostAvailabilityResult()
		{
		}

		/// <summary>
		/// Name of the VPN.
		/// </summary>
		public string Name { get; set; }

		public bool Opened { get; set; }

		/// <summary>
		/// Sessions through this VPN connect to localhost (dynamic port forwarding).
		/// </summary>
		public DefaultBoolean ForceLocalhost { get; set; }

		public VPNCloseMode CloseVpnMode { get; set; }
	}
}
