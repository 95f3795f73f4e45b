using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Outcome of a login on a Remote Desktop Manager Server: the result, the session key, the server's version
	/// and licence expiry, and the user signed in.
	/// </summary>
	[Serializable]
	public class RDMSLoginInfo
	{
		public RDMSLoginInfo()
		{
		}

		public RDMSLoginInfo(ServerLoginResult result)
		{
			Result = result;
		}

		public ServerLoginResult Result { get; set; }

		public string SessionKey { get; set; }

		public string ServerVersion { get; set; }

		public int DatabaseVersion { get; set; }

		public DateTime? ServerExpiration { get; set; }

		public WebServerInfo ServerInfo { get; set; }

		public UserEntity User { get; set; }

		public RDMOUserInfo UserInfo { get; set; }
	}
}
