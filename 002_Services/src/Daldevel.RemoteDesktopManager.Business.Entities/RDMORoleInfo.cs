using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A role (a set of rights given to its members) as sent to and read from a server (RDMS, RDMO).
	/// </summary>
	[Serializable]
	public class RDMORoleInfo
	{
		public Guid ID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public bool IsAdministrator { get; set; }

		public bool CanAdd { get; set; }

		public bool CanEdit { get; set; }

		public bool CanDelete { get; set; }

		public string CustomSecurity { get; set; }

		/// <summary>
		/// Ids of the security groups the role gives access to.
		/// </summary>
		public Guid[] GroupInfos { get; set; }

		public RoleInfoEntity ToRoleInfoEntity()
		{
			return new RoleInfoEntity
			{
				ID = ID,
				Name = Name,
				Description = Description,
				IsAdministrator = IsAdministrator,
				CanAdd = CanAdd,
				CanEdit = CanEdit,
				CanDelete = CanDelete,
				CustomSecurity = CustomSecurity,
				GroupInfos = GroupInfos
			};
		}

		public static RDMORoleInfo FromEntity(RoleInfoEntity entity)
		{
			if (entity == null)
			{
				return null;
			}

			return new RDMORoleInfo
			{
				ID = entity.ID,
				Name = entity.Name,
				Description = entity.Description,
				IsAdministrator = entity.IsAdministrator,
				CanAdd = entity.CanAdd,
				CanEdit = entity.CanEdit,
				CanDelete = entity.CanDelete,
				CustomSecurity = entity.CustomSecurity,
				GroupInfos = entity.GroupInfos
			};
		}
	}
}
