namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Told how far a long task (sending a report, a support request) has gone.
	/// </summary>
	public delegate void ProgressCallback(string message, int percent);
}
