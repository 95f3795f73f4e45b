namespace App.Connections
{
	/// <summary>
	/// The texts of the program's embedded resources.
	/// </summary>
	public interface IResourceText
	{
	}
}
