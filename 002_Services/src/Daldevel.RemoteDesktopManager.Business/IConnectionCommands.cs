namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Sends typed keystrokes and typing macros to the active session.
	/// </summary>
	public interface IConnectionCommands
	{
	}
}
