using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A user as the server web API carries it (see <see cref="RDMOUserInfo"/>): name, rights, custom security,
	/// overrides and groups.
	/// </summary>
	[Serializable]
	public class UserInfoEntity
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
	}
}
