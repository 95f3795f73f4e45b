using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Outcomes of a remote command run by the server on several entries, one per entry.
	/// </summary>
	[Serializable]
	public class RemoteCommandBatchResult
	{
		public RemoteCommandResult[] Results { get; set; }
	}
}
