namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What a second start of the program asks the running one over the IPC channel.
	/// </summary>
	public interface IRemoteDesktopManagerProxy
	{
		void Open();

		void Open(string[] parameters);

		void CloseConnections(string[] parameters);

		void RefreshConnections();

		void RefreshDataSources();
	}
}
