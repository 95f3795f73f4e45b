using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Envelope of every answer of the Remote Desktop Manager Server web API: the outcome of the call and, when it failed, the server's message.
	/// </summary>
	[Serializable]
	public class BaseResultEntity
	{
		public SaveResult Result { get; set; }

		public string ErrorMessage { get; set; }
	}
}
