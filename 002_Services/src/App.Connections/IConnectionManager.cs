namespace App.Connections
{
	/// <summary>
	/// The entry templates behind entry-named operations.
	/// </summary>
	public interface IConnectionManager
	{
	}
}
