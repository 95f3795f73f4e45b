using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A user as sent to and read from a server (RDMS, RDMO): name, rights, custom security, overrides and groups.
	/// </summary>
	[Serializable]
	public class RDMOUserInfo : UserInfoEntity
	{
		public UserInfoEntity ToUserInfoEntity()
		{
			return ResultConverter.CopyProperties(this, new UserInfoEntity());
		}

		public static RDMOUserInfo FromEntity(UserInfoEntity entity)
		{
			return entity == null ? null : ResultConverter.CopyProperties(entity, new RDMOUserInfo());
		}
	}
}
