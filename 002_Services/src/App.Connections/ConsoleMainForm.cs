using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The main window in the console form: it shows no tree, so a redraw writes what the tree would show
	/// (the number of entries of the current data source).
	/// </summary>
	public class ConsoleMainForm : ConnectionFilter
	{
		public string GroupName
		{
			get { return string.Empty; }
		}

		public void ResetView()
		{
		}

		public void RefreshTree(bool keepSelection)
		{
			Connection[] connections = ConnectionHelper.AllConnections;
			ConsoleInteraction.WriteMessage(string.Format("Entries of {0}: {1}", ConnectionHelper.CurrentDataSource == null ? string.Empty : ConnectionHelper.CurrentDataSource.Name, connections == null ? 0 : connections.Length));
		}

		public void Refresh(bool force)
		{
		}

		public void SetFlashing(bool flashing)
		{
		}
	}
}
