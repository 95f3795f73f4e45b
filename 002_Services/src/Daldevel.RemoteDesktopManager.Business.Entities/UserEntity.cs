using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A user of a server data source (RDMS, RDMO, SQL data sources with user management), in three parts:
	/// account, security and profile, plus the ids of the groups and roles it belongs to.
	/// </summary>
	[Serializable]
	public class UserEntity : ICloneable
	{
		public UserEntity()
			: this(new UserAccountEntity(), new UserSecurityEntity(), new UserProfileEntity())
		{
		}

		public UserEntity(UserAccountEntity userAccount, UserSecurityEntity userSecurity, UserProfileEntity userProfile)
		{
			UserAccount = userAccount ?? new UserAccountEntity();
			UserSecurity = userSecurity ?? new UserSecurityEntity();
			UserProfile = userProfile ?? new UserProfileEntity();
		}

		public UserAccountEntity UserAccount { get; set; }

		public UserSecurityEntity UserSecurity { get; set; }

		public UserProfileEntity UserProfile { get; set; }

		/// <summary>
		/// Ids of the security groups of the user.
		/// </summary>
		public string[] Groups { get; set; }

		/// <summary>
		/// Ids of the groups the user reaches through its roles.
		/// </summary>
		public string[] RoleGroups { get; set; }

		/// <summary>
		/// Names of the roles of the user.
		/// </summary>
		public string[] Roles { get; set; }

		/// <summary>
		/// A new, enabled user with a new id shared by its three parts.
		/// </summary>
		public static UserEntity Create()
		{
			var user = new UserEntity();
			Guid id = Guid.NewGuid();
			user.UserAccount.ID = id;
			user.UserSecurity.ID = id;
			user.UserProfile.ID = id;
			user.UserProfile.UserID = id;
			return user;
		}

		public string[] GetGroups()
		{
			return Groups ?? new string[0];
		}

		/// <summary>
		/// The data stored with the account that has no column of its own.
		/// </summary>
		public UserMetaDataEntity GetMetaData()
		{
			return new UserMetaDataEntity
			{
				FullName = UserAccount.FullName,
				Email = UserAccount.Email,
				Groups = Groups,
				RoleGroups = RoleGroups,
				Roles = Roles
			};
		}

		public virtual object Clone()
		{
			var clone = (UserEntity)MemberwiseClone();
			clone.UserAccount = UserAccount == null ? null : UserAccount.Copy();
			clone.UserSecurity = UserSecurity == null ? null : UserSecurity.Copy();
			clone.UserProfile = UserProfile == null ? null : UserProfile.Copy();
			clone.Groups = Groups == null ? null : (string[])Groups.Clone();
			clone.RoleGroups = RoleGroups == null ? null : (string[])RoleGroups.Clone();
			clone.Roles = Roles == null ? null : (string[])Roles.Clone();
			return clone;
		}

		public override string ToString()
		{
			return UserSecurity.Name ?? string.Empty;
		}
	}
}
