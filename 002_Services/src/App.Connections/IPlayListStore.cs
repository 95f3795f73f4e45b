namespace App.Connections
{
	/// <summary>
	/// The play-list files: load, save, delete and resolve play lists.
	/// </summary>
	public interface IPlayListStore
	{
	}
}
