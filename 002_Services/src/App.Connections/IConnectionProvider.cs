namespace App.Connections
{
	/// <summary>
	/// Answers which credential features an entry supports.
	/// </summary>
	public interface IConnectionProvider
	{
	}
}
