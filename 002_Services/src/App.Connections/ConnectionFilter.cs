namespace App.Connections
{
	/// <summary>
	/// A window that shows the entries of the current data source (the main window, the alert window):
	/// what the services ask it to redraw. The console form has no such window.
	/// </summary>
	public interface ConnectionFilter
	{
		/// <summary>
		/// The folder selected in the window.
		/// </summary>
		string GroupName { get; }

		void ResetView();

		void RefreshTree(bool keepSelection);

		void Refresh(bool force);

		void SetFlashing(bool flashing);
	}
}
