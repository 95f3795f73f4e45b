using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// A session type built into the application (RDP, VNC, SSH, web...): its session screen is not part of this
	/// program, so opening an entry writes on the console what the screen would show. SSH, Telnet and RDP entries
	/// also open in their native view (NativeSessions).
	/// </summary>
	public class SessionScreenEntry : ConnectionAddOnEntry
	{
		private readonly string description;

		public SessionScreenEntry(ConnectionTypeInfo typeInfo)
			: base(typeInfo.ConnectionType, string.Empty)
		{
			description = typeInfo.Description;
		}

		public override ConnectionHandler CreateHandler(Connection connection, OpenConnectionMode mode)
		{
			return new SessionScreenHandler(description);
		}

		private sealed class SessionScreenHandler : ConnectionHandler
		{
			private readonly string description;

			public SessionScreenHandler(string description)
			{
				this.description = description;
			}

			public override ConnectionLaunchInfo Connect(Connection connection, OpenConnectionMode mode)
			{
				if (connection == null)
				{
					return null;
				}

				string where = connection.OpenEmbedded && mode != OpenConnectionMode.ExternalBrowser ? "embedded" : "external";
				Console.WriteLine("Opening {0} session \"{1}\" to {2} ({3}, {4})", description, connection.NameExpanded, connection.HostFull, mode, where);
				if (NativeSessions.HasNativeView(connection.ConnectionType))
				{
					return NativeSessions.Open(connection);
				}

				return new ConnectionLaunchInfo(connection, null);
			}
		}
	}
}
