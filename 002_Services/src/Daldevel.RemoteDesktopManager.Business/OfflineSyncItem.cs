namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An entry changed while offline, reviewed by the user when the data source goes online again.
	/// </summary>
	public class OfflineSyncItem
	{
		/// <summary>
		/// The entry as changed offline.
		/// </summary>
		public Connection Offline { get; set; }

		/// <summary>
		/// The entry as it is now in the data source (null when it does not exist there).
		/// </summary>
		public Connection Live { get; set; }

		/// <summary>
		/// The offline entry serialized (to restore it when the synchronization is cancelled).
		/// </summary>
		public string OfflineData { get; set; }

		/// <summary>
		/// The user's choice: true applies the offline change, false reverts it, null is undecided.
		/// </summary>
		public bool? Accept { get; set; }
	}
}
