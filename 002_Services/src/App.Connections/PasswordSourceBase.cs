namespace App.Connections
{
	/// <summary>
	/// Base of the adapters over the registered data-source ids (IdRegistryAdapter).
	/// </summary>
	public abstract class PasswordSourceBase
	{
	}
}
