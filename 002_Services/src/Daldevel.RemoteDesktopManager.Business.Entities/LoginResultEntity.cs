using System;
using App.Connections;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Answer of a login on a server web API (RDMS or RDMO): the result code as the server names it, the session key,
	/// the server's version and the user.
	/// </summary>
	[Serializable]
	public class LoginResultEntity
	{
		/// <summary>
		/// The result as its name (a <see cref="ServerLoginResult"/> or <see cref="RDMOLoginResult"/> member).
		/// </summary>
		public string Result { get; set; }

		public string SessionKey { get; set; }

		public string ServerVersion { get; set; }

		public int DatabaseVersion { get; set; }

		public DateTime? ServerExpiration { get; set; }

		public WebServerInfo ServerInfo { get; set; }

		public UserEntity User { get; set; }

		public UserInfoEntity UserInfo { get; set; }

		public RDMOMessage[] Messages { get; set; }

		public DateTime? CustomInstallerSubcriptionExpiration { get; set; }

		public DateTime? OnlineBackupSubscriptionExpiration { get; set; }

		public RDMOOnlineBackupSubscriptionPlan OnlineBackupSubscriptionPlan { get; set; }

		public RDMOLoginInfo ToRDMOLoginInfo()
		{
			RDMOLoginResult result;
			if (string.IsNullOrEmpty(Result) || !Enum.TryParse(Result, true, out result))
			{
				result = RDMOLoginResult.Error;
			}

			RDMOLoginInfo loginInfo = ResultConverter.CopyProperties(this, new RDMOLoginInfo());
			loginInfo.Result = result;
			loginInfo.UserInfo = RDMOUserInfo.FromEntity(UserInfo);
			return loginInfo;
		}
	}
}
