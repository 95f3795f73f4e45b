namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Result of saving one row (user, role, group...) in a data source. The aliases are the names some callers use for the same result.
	/// </summary>
	public enum SaveDataRowResult
	{
		Failed = 0,
		Fail = Failed,
		Saved = 1,
		Success = Saved,
		Successful = Saved,
		SavedInDataSource = Saved,
		Added = 2,
		CreateSuccess = Added,
		CanceledByUser = 3,
		DuplicateChange = 4,
		ServerError = 5
	}
}
