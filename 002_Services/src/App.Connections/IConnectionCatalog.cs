namespace App.Connections
{
	/// <summary>
	/// The entries of the loaded data source, with their overrides.
	/// </summary>
	public interface IConnectionCatalog
	{
	}
}
