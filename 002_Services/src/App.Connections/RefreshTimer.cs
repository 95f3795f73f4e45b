namespace App.Connections
{
	/// <summary>
	/// Asks the views to refresh after the entries changed.
	/// </summary>
	public class RefreshTimer
	{
		private readonly DialogService dialogs;

		public RefreshTimer(DialogService dialogs)
		{
			this.dialogs = dialogs;
		}

		public void StartTimer(bool reload)
		{
			dialogs.RefreshConnections(reload);
		}
	}
}
