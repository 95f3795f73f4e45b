namespace App.Connections
{
	/// <summary>
	/// The security providers that serialize the entries (LogSourceAdapter).
	/// </summary>
	public interface ILogEntrySource
	{
	}
}
