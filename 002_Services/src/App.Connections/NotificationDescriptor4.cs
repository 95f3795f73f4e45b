using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Session entries without a host.
	/// </summary>
	public class NotificationDescriptor4 : NotificationDescriptorBase
	{
		private static readonly ConnectionType[] HostTypes = { ConnectionType.RDPConfigured, ConnectionType.SSHShell, ConnectionType.Telnet, ConnectionType.RLogin, ConnectionType.VNC, ConnectionType.Putty, ConnectionType.FTP, ConnectionType.SFTP };

		public override string ID
		{
			get { return "MissingHost"; }
		}

		protected override bool Matches(Connection connection)
		{
			return connection != null && Array.IndexOf(HostTypes, connection.ConnectionType) >= 0 && string.IsNullOrEmpty(connection.Host);
		}
	}
}
