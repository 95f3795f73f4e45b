using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A security group as sent to and read from a server (RDMS, RDMO).
	/// </summary>
	[Serializable]
	public class RDMOGroupInfo : GroupInfoEntity
	{
		public static RDMOGroupInfo FromEntity(GroupInfoEntity entity)
		{
			if (entity == null)
			{
				return null;
			}

			return new RDMOGroupInfo { ID = entity.ID, Name = entity.Name, Description = entity.Description };
		}
	}
}
