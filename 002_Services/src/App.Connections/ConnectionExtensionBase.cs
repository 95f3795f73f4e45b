namespace App.Connections
{
	/// <summary>
	/// Base of the named extensions that act on entries.
	/// </summary>
	public abstract class ConnectionExtensionBase
	{
	}
}
