using System;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A session followed by the opened-session tracker: the session and the VPN opened for it.
	/// </summary>
	public class OpenedConnection
	{
		public OpenedConnection(ConnectionLaunchInfo connectionResult, HostAvailabilityResult vpnResult)
		{
			ConnectionResult = connectionResult;
			VpnResult = vpnResult;
			StartDate = DateTime.Now;
		}

		public ConnectionLaunchInfo ConnectionResult { get; private set; }

		public HostAvailabilityResult VpnResult { get; private set; }

		public DateTime StartDate { get; private set; }
	}
}
