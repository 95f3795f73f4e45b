using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What a remote command run by the server needs: the entry whose host it targets (the server knows the host) and its own input, serialized as XML.
	/// </summary>
	[Serializable]
	public class RemoteCommandInput
	{
		public Guid ConnectionID { get; set; }

		public string Data { get; set; }
	}
}
