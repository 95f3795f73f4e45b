namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the dates of the activity-log grid are shown.
	/// </summary>
	public enum ConnectionLogGridDateKind
	{
		Local = 0,
		LocalToday,
		Universal,
		Relative
	}
}
