using System.Linq;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// The sessions opened in the tabs of the main window (AppServices.ActivePlayList): the native sessions
	/// (SSH, Telnet, RDP) in the tabs of the session tab bar.
	/// </summary>
	public class ActivePlayListService
	{
		public ConnectionSlot[] OpenedDataSourceInfo
		{
			get
			{
				return NativeSessions.Sessions.Select((session, index) => new ConnectionSlot { Connection = session.Connection, Index = index, OpenConnectionMode = OpenConnectionMode.Tab, DataSourceGuid = session.DataSourceID, VirtualConnectionId = session.ID, IsOpened = !session.IsClosed }).ToArray();
			}
		}

		/// <summary>
		/// The selected tabs: the console selects every opened tab.
		/// </summary>
		public ConnectionSlot[] SelectedSlots
		{
			get { return OpenedDataSourceInfo; }
		}

		public bool HasSessionOpenned()
		{
			return OpenedDataSourceInfo.Length > 0;
		}

		/// <summary>
		/// The tick of the tick loop (TickScheduler): the native sessions report their state themselves.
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
