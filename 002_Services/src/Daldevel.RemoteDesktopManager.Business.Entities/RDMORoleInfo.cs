using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A role (a set of rights given to its members) as sent to and read from a server (RDMS, RDMO).
	/// </summary>
	[Serializable]
	public class RDMORoleInfo : RoleInfoEntity
	{
		public RoleInfoEntity ToRoleInfoEntity()
		{
			return ResultConverter.CopyProperties(this, new RoleInfoEntity());
		}

		public static RDMORoleInfo FromEntity(RoleInfoEntity entity)
		{
			return entity == null ? null : ResultConverter.CopyProperties(entity, new RDMORoleInfo());
		}
	}
}
