namespace App.Connections
{
	/// <summary>
	/// The folder types and the folder tree.
	/// </summary>
	public interface IConnectionTypeHandler
	{
	}
}
