using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What a batch action did on one entry.
	/// </summary>
	public class ActionOutcome
	{
		public Guid ConnectionId { get; set; }

		public BatchActionResultStatus Status { get; set; }

		public string Message { get; set; }
	}
}
