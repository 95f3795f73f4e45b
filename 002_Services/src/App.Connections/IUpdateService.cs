namespace App.Connections
{
	/// <summary>
	/// The automatic update of the program (UpdateService).
	/// </summary>
	public interface IUpdateService
	{
	}
}
