using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Outcome of a remote command run by the server: success, the error when it failed, and the command's own output
	/// serialized as XML.
	/// </summary>
	[Serializable]
	public class RemoteCommandResult
	{
		public Guid ConnectionID { get; set; }

		public bool Success { get; set; }

		public string ErrorMessage { get; set; }

		public string Data { get; set; }
	}
}
