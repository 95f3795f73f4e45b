namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A data source kept by a server (RDMS).
	/// </summary>
	public interface IRemoteDataSource
	{
	}
}
