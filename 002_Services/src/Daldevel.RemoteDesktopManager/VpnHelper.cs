using System;
using System.Collections.Generic;
using System.Linq;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Opens, follows and closes the VPNs of entries through the VPN programs the application knows (<see cref="Handlers"/>).
	/// </summary>
	public static class VpnHelper
	{
		private static readonly object sync = new object();
		private static readonly List<OpenedVpn> openedVpns = new List<OpenedVpn>();

		/// <summary>The VPN programs the application can drive.</summary>
		public static VpnAddOnEntry[] Handlers
		{
			get { return AppServices.VpnAddOns.Entries.ToArray(); }
		}

		/// <summary>
		/// Makes the VPN settings of <paramref name="connection"/> ready to use: a VPN taken from an existing session
		/// gets that session's VPN, keeping the entry's own closing options and group.
		/// </summary>
		public static void PrepareVpn(Connection connection)
		{
			if (connection == null || connection.VPN == null)
			{
				return;
			}

			VPNConnection vpn = connection.VPN;
			if (vpn.Application != VPNApplication.ExistingSession || string.IsNullOrEmpty(vpn.ExistingSessionID))
			{
				return;
			}

			Connection existingSession = ConnectionHelper.FindConnectionById(vpn.ExistingSessionID);
			if (existingSession == null || existingSession.VPN == null)
			{
				return;
			}

			VPNConnection shared = existingSession.VPN.Copy();
			shared.Enabled = true;
			shared.AutoClose = vpn.AutoClose;
			shared.CloseMode = vpn.CloseMode;
			shared.VPNGroupName = vpn.VPNGroupName;
			connection.VPN = shared;
		}

		/// <summary>Opens the VPN of <paramref name="connection"/>; gives what the VPN program reports, or null.</summary>
		public static HostAvailabilityResult ConnectVpn(Connection connection)
		{
			if (connection == null || connection.VPN == null || connection.VPN.Application == VPNApplication.None)
			{
				return null;
			}

			VpnAddOnEntry handler = FindHandler(connection.VPN.Application);
			if (handler == null)
			{
				AppServices.ErrorLogger.Log("No VPN program handles the VPN application " + connection.VPN.Application + " of the entry " + connection.ID + ".");
				return null;
			}

			HostAvailabilityResult result = handler.Open(connection);
			lock (sync)
			{
				openedVpns.Add(new OpenedVpn(connection, handler, result));
			}

			return result;
		}

		/// <summary>True when the VPN of <paramref name="connection"/> was opened here and is not closed yet.</summary>
		public static bool IsConnected(Connection connection)
		{
			if (connection == null || connection.VPN == null)
			{
				return false;
			}

			lock (sync)
			{
				return openedVpns.Any(opened => opened.IsFor(connection));
			}
		}

		/// <summary>
		/// Closes the VPN of <paramref name="connection"/> when it was opened here; with <paramref name="force"/>,
		/// asks the VPN program to close it even when it was not.
		/// </summary>
		public static void CloseConnection(Connection connection, bool force)
		{
			if (connection == null || connection.VPN == null)
			{
				return;
			}

			List<OpenedVpn> toClose;
			lock (sync)
			{
				toClose = openedVpns.Where(opened => opened.IsFor(connection)).ToList();
				openedVpns.RemoveAll(toClose.Contains);
			}

			if (toClose.Count == 0 && force)
			{
				VpnAddOnEntry handler = FindHandler(connection.VPN.Application);
				if (handler != null)
				{
					toClose.Add(new OpenedVpn(connection, handler, null));
				}
			}

			foreach (OpenedVpn opened in toClose)
			{
				opened.Close();
			}
		}

		/// <summary>Closes the VPN whose opening gave <paramref name="vpnResult"/>.</summary>
		public static void CloseConnection(HostAvailabilityResult vpnResult)
		{
			if (vpnResult == null)
			{
				return;
			}

			List<OpenedVpn> toClose;
			lock (sync)
			{
				toClose = openedVpns.Where(opened => ReferenceEquals(opened.Result, vpnResult)).ToList();
				openedVpns.RemoveAll(toClose.Contains);
			}

			foreach (OpenedVpn opened in toClose)
			{
				opened.Close();
			}
		}

		private static VpnAddOnEntry FindHandler(VPNApplication application)
		{
			return Handlers.FirstOrDefault(handler => handler.Application == application);
		}

		/// <summary>A VPN opened here: the entry it was opened for, the program that opened it and what it reported.</summary>
		private sealed class OpenedVpn
		{
			private readonly Connection connection;
			private readonly VpnAddOnEntry handler;

			public OpenedVpn(Connection connection, VpnAddOnEntry handler, HostAvailabilityResult result)
			{
				this.connection = connection;
				this.handler = handler;
				Result = result;
			}

			public HostAvailabilityResult Result { get; private set; }

			/// <summary>True for the entry it was opened for, and for any entry that uses the same VPN.</summary>
			public bool IsFor(Connection other)
			{
				return other.ID == connection.ID
					|| (other.VPN.Application == connection.VPN.Application
						&& !string.IsNullOrEmpty(connection.VPN.Name)
						&& string.Equals(other.VPN.Name, connection.VPN.Name, StringComparison.OrdinalIgnoreCase));
			}

			public void Close()
			{
				try
				{
					handler.Close(connection);
				}
				catch (Exception ex)
				{
					AppServices.ErrorLogger.Log(ex);
				}
			}
		}
	}
}
