using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The VPN program driven by a VPN add-on. The add-on's parameters are built from the entry's VPN settings
	/// (its name is the VPN host) through the add-on's own Set... methods.
	/// </summary>
	public class VpnAddOnWrapper : VpnAddOnEntry
	{
		public VpnAddOnWrapper(VPNApplication application, BaseVPNAddOn3 addOn)
			: base(application, addOn == null ? string.Empty : addOn.AddOnID.ToString())
		{
			if (addOn == null)
			{
				throw new ArgumentNullException("addOn");
			}

			AddOn = addOn;
		}

		public BaseVPNAddOn3 AddOn { get; private set; }

		public override string Name
		{
			get { return AddOn.Name; }
		}

		public override HostAvailabilityResult Open(Connection connection)
		{
			return AddOn.Open(BuildParameters(connection.VPN));
		}

		public override bool Close(Connection connection)
		{
			return AddOn.Close(connection.VPN.Name, BuildParameters(connection.VPN));
		}

		private string BuildParameters(VPNConnection vpn)
		{
			string parameters = string.Empty;
			parameters = AddOn.SetHost(parameters, vpn.Name);
			if (AddOn.SupportCredentials)
			{
				parameters = AddOn.SetUserName(parameters, vpn.UserName);
				parameters = AddOn.SetDomain(parameters, vpn.Domain);
				parameters = AddOn.SetPassword(parameters, vpn.Password);
			}

			return parameters;
		}
	}
}
