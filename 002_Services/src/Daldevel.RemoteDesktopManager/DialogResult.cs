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
		No,
		Button1,
		Button2,
		Button3
	}
}
