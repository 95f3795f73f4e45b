namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Change made to an entry while its data source was offline, replayed when it goes online again.
	/// The past-tense and other names are the same actions under the names some callers use.
	/// </summary>
	public enum OfflineAction
	{
		None = 0,
		Add = 1,
		Update = 2,
		Delete = 3,
		Added = Add,
		Insert = Add,
		AddOrUpdate = Add,
		Updated = Update,
		Deleted = Delete
	}
}
