namespace App.Connections
{
	/// <summary>
	/// Something that opens a session from a host and credentials (the quick-connect opener).
	/// </summary>
	public interface IConnectionSource
	{
	}
}
