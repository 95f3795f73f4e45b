namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the main window shows the entries; None when no view is shown.
	/// </summary>
	public enum ViewMode
	{
		None,
		Tree,
		List
	}
}
