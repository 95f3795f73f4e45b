namespace App.Connections
{
	/// <summary>
	/// The online/offline state of the data source (AppServices.Connectivity); the same flag as OfflineManager's.
	/// </summary>
	public class ConnectivityService
	{
		public bool IsOnlineRequested
		{
			get { return OfflineManager.IsOnlineRequested; }
		}
	}
}
