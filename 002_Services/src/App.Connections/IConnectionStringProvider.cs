namespace App.Connections
{
	/// <summary>
	/// The names of the connection-string providers and data sources (ConnectionStringProvider).
	/// </summary>
	public interface IConnectionStringProvider
	{
	}
}
