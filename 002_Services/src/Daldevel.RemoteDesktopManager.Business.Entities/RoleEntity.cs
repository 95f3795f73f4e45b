using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A role of a server data source: stored like a user (account, security, profile) with the role's user type.
	/// </summary>
	[Serializable]
	public class RoleEntity : UserEntity
	{
		public RoleEntity()
		{
			UserSecurity.UserType = (int)Daldevel.RemoteDesktopManager.ServerUserType.UserRole;
		}

		public RoleEntity(UserAccountEntity userAccount, UserSecurityEntity userSecurity, UserProfileEntity userProfile)
			: base(userAccount, userSecurity, userProfile)
		{
			UserSecurity.UserType = (int)Daldevel.RemoteDesktopManager.ServerUserType.UserRole;
		}
	}
}
