using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One remote command to run by the server on several entries.
	/// </summary>
	[Serializable]
	public class RemoteCommandBatchInput
	{
		public string CommandID { get; set; }

		public RemoteCommandInput[] Inputs { get; set; }
	}
}
