namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What a save does to a record (checked against the user's rights).
	/// </summary>
	public enum SaveMode
	{
		Create = 0,
		Edit,
		Delete
	}
}
