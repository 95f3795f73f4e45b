namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the entry editor is shown.
	/// </summary>
	public enum ConnectionEditMode
	{
		Default,
		Normal,
		EditWindow,
		AsNew
	}
}
