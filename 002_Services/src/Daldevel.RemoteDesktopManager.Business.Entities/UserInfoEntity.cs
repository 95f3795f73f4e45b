using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A user as the server web API carries it (see <see cref="RDMOUserInfo"/>).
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

		public ServerUserType UserType { get; set; }

		public Guid[] GroupInfos { get; set; }

		public Guid[] RoleGroupInfos { get; set; }
	}
}
