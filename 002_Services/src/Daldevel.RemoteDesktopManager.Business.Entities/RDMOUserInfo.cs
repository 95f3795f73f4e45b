using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A user as sent to and read from a server (RDMS, RDMO): name, rights, custom security, overrides and groups.
	/// </summary>
	[Serializable]
	public class RDMOUserInfo
	{
		public Guid ID { get; set; }

		public string Name { get; set; }

		public string FullName { get; set; }

		public string Email { get; set; }

		public bool IsEnabled { get; set; }

		public bool IsOwner { get; set; }

		public bool IsAdministrator { get; set; }

		public bool CanAdd { get; set; }

		public bool CanEdit { get; set; }

		public bool CanDelete { get; set; }

		public string CustomSecurity { get; set; }

		public string ConnectionOverrides { get; set; }

		/// <summary>
		/// Kind of login of the user on the server.
		/// </summary>
		public ServerUserType UserType { get; set; }

		/// <summary>
		/// Ids of the security groups of the user.
		/// </summary>
		public Guid[] GroupInfos { get; set; }

		/// <summary>
		/// Ids of the security groups the user reaches through its roles.
		/// </summary>
		public Guid[] RoleGroupInfos { get; set; }

		public UserInfoEntity ToUserInfoEntity()
		{
			return new UserInfoEntity
			{
				ID = ID,
				Name = Name,
				FullName = FullName,
				Email = Email,
				IsEnabled = IsEnabled,
				IsOwner = IsOwner,
				IsAdministrator = IsAdministrator,
				CanAdd = CanAdd,
				CanEdit = CanEdit,
				CanDelete = CanDelete,
				CustomSecurity = CustomSecurity,
				ConnectionOverrides = ConnectionOverrides,
				UserType = UserType,
				GroupInfos = GroupInfos,
				RoleGroupInfos = RoleGroupInfos
			};
		}

		public static RDMOUserInfo FromEntity(UserInfoEntity entity)
		{
			if (entity == null)
			{
				return null;
			}

			return new RDMOUserInfo
			{
				ID = entity.ID,
				Name = entity.Name,
				FullName = entity.FullName,
				Email = entity.Email,
				IsEnabled = entity.IsEnabled,
				IsOwner = entity.IsOwner,
				IsAdministrator = entity.IsAdministrator,
				CanAdd = entity.CanAdd,
				CanEdit = entity.CanEdit,
				CanDelete = entity.CanDelete,
				CustomSecurity = entity.CustomSecurity,
				ConnectionOverrides = entity.ConnectionOverrides,
				UserType = entity.UserType,
				GroupInfos = entity.GroupInfos,
				RoleGroupInfos = entity.RoleGroupInfos
			};
		}
	}
}
