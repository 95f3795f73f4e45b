namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A network adapter configuration of a remote machine (the WMI class Win32_NetworkAdapterConfiguration).
	/// </summary>
	public class RemoteNetworkAdaptor
	{
		public string DatabasePath { get; set; }

		public string Description { get; set; }

		public bool DHCPEnabled { get; set; }

		public string[] IPAddress { get; set; }

		public string[] IPSubnet { get; set; }

		public string MACAddress { get; set; }
	}
}
