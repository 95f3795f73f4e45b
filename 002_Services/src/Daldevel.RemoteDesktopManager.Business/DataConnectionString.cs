namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The database connection string of an entry's credentials.
	/// </summary>
	public class DataConnectionString
	{
		public string ConnectionString { get; set; }

		public override string ToString()
		{
			return ConnectionString ?? string.Empty;
		}
	}
}
