namespace App.Connections
{
	/// <summary>
	/// The saved smart searches: save, import, export and run them.
	/// </summary>
	public interface ISavedSearchStore
	{
	}
}
