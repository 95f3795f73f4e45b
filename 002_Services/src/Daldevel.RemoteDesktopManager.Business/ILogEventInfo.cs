using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The text and the dates of an activity-log event.
	/// </summary>
	public interface ILogEventInfo
	{
		string Message { get; }

		string Comment { get; }

		DateTime StartDateTime { get; }

		DateTime? EndDateTime { get; }
	}
}
