using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using RemoteDesktopManager.AddOn.TheGreenBowVPNAddOn;
using RemoteDesktopManager.AddOn.VPNAddOn;

namespace App.Connections
{
	/// <summary>
	/// The VPN add-ons built into the program (AppServices.VpnAddOns).
	/// </summary>
	public class VpnAddOnCatalog
	{
		private readonly object syncRoot = new object();
		private List<VpnAddOnEntry> entries;

		public IEnumerable<VpnAddOnEntry> Entries
		{
			get
			{
				lock (syncRoot)
				{
					if (entries == null)
					{
						entries = new List<VpnAddOnEntry>
						{
							new VpnAddOnWrapper(VPNApplication.Cisco, new CiscoAnyConnectVPNAddOn()),
							new VpnAddOnWrapper(VPNApplication.TheGreenBow, new TheGreenBowVPNAddOn())
						};
					}

					return entries.ToArray();
				}
			}
		}
	}
}
