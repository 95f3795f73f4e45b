using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Duo two-factor settings kept by the server.
	/// </summary>
	[Serializable]
	public class DuoSettingsEntity
	{
		public string IntegrationKey { get; set; }

		public string SecretKey { get; set; }

		public string ApiHostname { get; set; }
	}
}
