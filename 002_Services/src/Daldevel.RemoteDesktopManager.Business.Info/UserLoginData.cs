using System;

namespace Daldevel.RemoteDesktopManager.Business.Info
{
	/// <summary>
	/// What a login by password needs of a user: the salted hash of the password and the kind of user.
	/// </summary>
	public class UserLoginData
	{
		public Guid UserID { get; set; }

		public string PasswordHash { get; set; }

		public string Salt { get; set; }

		public ServerUserType ServerUserType { get; set; }
	}
}
