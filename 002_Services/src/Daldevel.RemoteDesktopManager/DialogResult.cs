namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Answer given to a dialog.
	/// </summary>
	public enum DialogResult
	{
		None,
		OK,
		Cancel,
		Yes,
		No
	}
}
