namespace App.Connections
{
	/// <summary>
	/// The connection log (LogFacade).
	/// </summary>
	public interface ILogService
	{
	}
}
