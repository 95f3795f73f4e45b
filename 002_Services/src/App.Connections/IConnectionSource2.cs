namespace App.Connections
{
	/// <summary>
	/// The document types and the content of the document entries.
	/// </summary>
	public interface IConnectionSource2
	{
	}
}
