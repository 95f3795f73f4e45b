using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// The sessions opened in the tabs of the main window (AppServices.ActivePlayList). The console opens
	/// sessions outside tabs, so the tab list stays empty.
	/// </summary>
	public class ActivePlayListService
	{
		private static readonly ConnectionSlot[] NoSlots = new ConnectionSlot[0];

		public ConnectionSlot[] OpenedDataSourceInfo
		{
			get { return NoSlots; }
		}

		public ConnectionSlot[] SelectedSlots
		{
			get { return NoSlots; }
		}

		public bool HasSessionOpenned()
		{
			return OpenedDataSourceInfo.Length > 0;
		}

		/// <summary>
		/// The tick of the tick loop (TickScheduler): the sessions of the tabs would be checked here; the console opens no tabs.
		/// </summary>
		public void Tick()
		{
		}

		/// <summary>
		/// Brings the tab of the remote sessions forward: there is no tab to bring.
		/// </summary>
		public void SelectRemoteTab()
		{
		}
	}
}
