namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Result of a save sent to a server (RDMS, RDMO). The aliases are the names some callers use for the same result.
	/// </summary>
	public enum SaveResult
	{
		Error = 0,
		NotSaved = Error,
		Success = 1,
		Successful = Success,
		Saved = Success,
		Ok = Success,
		OK = Success,
		RESULT_OK = Success,
		LoginRequired = 2,
		ServerUpdateRequired = 3,
		AttachmentSizeExceeded = 4,
		MaximumAttachmentSizeReached = AttachmentSizeExceeded,
		DuplicateLoginEmail = 5
	}
}
