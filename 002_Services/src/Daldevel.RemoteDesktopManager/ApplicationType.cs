namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the application runs: with a window, as a console, or a windowed application started from a console.
	/// </summary>
	public enum ApplicationType
	{
		Windows,
		Console,
		WindowsConsole
	}
}
