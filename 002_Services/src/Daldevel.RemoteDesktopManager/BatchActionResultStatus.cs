namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How a batch action ended on one entry.
	/// </summary>
	public enum BatchActionResultStatus
	{
		Undefined,
		None,
		OK,
		Success,
		SuccessWithWarning,
		Error,
		Canceled
	}
}
