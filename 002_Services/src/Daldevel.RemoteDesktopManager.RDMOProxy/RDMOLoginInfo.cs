using System;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Outcome of a login on Remote Desktop Manager Online: the result, the session key, the user, the account's
	/// online services and the messages to show.
	/// </summary>
	[Serializable]
	public class RDMOLoginInfo
	{
		public RDMOLoginResult Result { get; set; }

		public string SessionKey { get; set; }

		public RDMOUserInfo UserInfo { get; set; }

		public RDMOMessage[] Messages { get; set; }

		public DateTime? CustomInstallerSubcriptionExpiration { get; set; }

		public DateTime? OnlineBackupSubscriptionExpiration { get; set; }

		public RDMOOnlineBackupSubscriptionPlan OnlineBackupSubscriptionPlan { get; set; }
	}
}
