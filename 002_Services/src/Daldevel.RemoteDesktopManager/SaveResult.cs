using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum SaveResult
	{
		AttachmentSizeExceeded,
		Error,
		LoginRequired,
		NotSaved,
		Ok,
		RESULT_OK,
		ServerUpdateRequired,
		Success,
		Successful
	}
}
