using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Opens the entries of one session type (given by the type's ConnectionAddOnEntry). This base opens nothing.
	/// </summary>
	public class ConnectionHandler
	{
		/// <summary>
		/// Adjusts the entry for the way it is opened (before the VPN and the log).
		/// </summary>
		public virtual void PrepareOpenMode(Connection connection, OpenConnectionMode mode)
		{
		}

		/// <summary>
		/// Opens the entry; null when it was not opened.
		/// </summary>
		public virtual ConnectionLaunchInfo Connect(Connection connection, OpenConnectionMode mode)
		{
			return null;
		}
	}
}
