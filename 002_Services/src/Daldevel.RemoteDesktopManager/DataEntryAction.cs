namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Default action of a data entry.
	/// </summary>
	public enum DataEntryAction
	{
		Nothing,
		Connect,
		OpenUrl,
		ExecuteAndPreFormFill,
		ExecuteAndPostFormFill,
		ExecuteAndManageCredentials,
		NativePostFormFill
	}
}
