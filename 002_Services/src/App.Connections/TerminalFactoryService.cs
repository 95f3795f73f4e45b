using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;

namespace App.Connections
{
	/// <summary>
	/// Creates the terminals of the Daldevel Terminal sessions (AppServices.TerminalFactory).
	/// </summary>
	public class TerminalFactoryService
	{
		/// <summary>
		/// Opens a terminal session of the SSH or Telnet entry (a native session in its tab) and gives its connected terminal;
		/// null for an entry of another type.
		/// </summary>
		public IDaldevelTerminal CreateConnectedDaldevelTerminal(Connection connection)
		{
			if (connection == null || (connection.ConnectionType != ConnectionType.SSHShell && connection.ConnectionType != ConnectionType.Telnet))
			{
				return null;
			}

			return NativeSessions.Open(connection).Terminal;
		}
	}
}
