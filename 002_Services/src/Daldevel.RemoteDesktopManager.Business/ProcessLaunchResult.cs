using System.Diagnostics;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The launch of a session that runs as an outside process; the opened-session tracker follows that process.
	/// </summary>
	public class ProcessLaunchResult : ConnectionLaunchInfo
	{
		public ProcessLaunchResult(Connection connection, Process process)
			: base(connection, process)
		{
		}
	}
}
