using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// A remote command to run on the hosts of several entries, with its input (XML) and, once run, the outcome for
	/// each entry.
	/// </summary>
	public class RemoteCommandBatch
	{
		public string CommandID { get; set; }

		public ConnectionInfoEntity[] Connections { get; set; }

		public string InputData { get; set; }

		public RemoteCommandResult[] Results { get; set; }
	}
}
