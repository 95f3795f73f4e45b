namespace App.Connections
{
	/// <summary>
	/// The entries of the current data source, the data sources, and the entry operations.
	/// </summary>
	public interface IConnectionSource3
	{
	}
}
