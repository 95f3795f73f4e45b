namespace App.Connections
{
	/// <summary>
	/// Refreshes the list panels of the main window. The console holds no panel, so a refresh only counts.
	/// </summary>
	public class ListViewRefresher
	{
		public int RefreshCount { get; private set; }

		public void RefreshAllPanels()
		{
			RefreshCount++;
		}

		public void RefreshStatus()
		{
			RefreshCount++;
		}
	}
}
