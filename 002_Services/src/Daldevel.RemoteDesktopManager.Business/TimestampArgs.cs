using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Date range of log rows to purge or delete.
	/// </summary>
	public class TimestampArgs : EventArgs
	{
		/// <summary>
		/// The end of the range.
		/// </summary>
		public DateTime Timestamp { get; set; }
	}
}
