using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Entries expanded for display.
	/// </summary>
	public class ExpandedConnections
	{
		/// <summary>The entries, with one copy per folder for the entries standing in several folders.</summary>
		public List<Connection> connections = new List<Connection>();

		public void RemoveItem(Connection connection)
		{
			connections.Remove(connection);
		}
	}
}
