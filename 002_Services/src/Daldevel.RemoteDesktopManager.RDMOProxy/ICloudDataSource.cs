namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Owner of an online client that is not a data source (the online account): where the server is, and how to log
	/// in again or off when a call needs it.
	/// </summary>
	public interface ICloudDataSource
	{
		string Server { get; }

		void Login();

		void Logoff(bool clearPassword);
	}
}
