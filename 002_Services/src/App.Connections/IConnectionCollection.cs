namespace App.Connections
{
	/// <summary>
	/// A named list of entries that can be added to and removed from.
	/// </summary>
	public interface IConnectionCollection
	{
	}
}
