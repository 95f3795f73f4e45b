using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// State of a check that the host of an entry answers, run behind a wait dialog.
	/// </summary>
	public class HostCheckContext
	{
		public Connection connection;

		public HostAvailabilityResult result;

		public bool succeeded;

		/// <summary>
		/// Checks the entry's host; <see cref="succeeded"/> tells whether it answered.
		/// </summary>
		public void Run()
		{
			string host = ConnectionLabels.GetHostName(connection);
			succeeded = !string.IsNullOrEmpty(host) && HostUtilities.PingHost(host);
		}
	}
}
