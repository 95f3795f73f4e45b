namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Gives the data source a component works on.
	/// </summary>
	public interface IDataSourceProvider
	{
	}
}
