using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One saved version of a user.
	/// </summary>
	[Serializable]
	public class UserInfoHistoryEntity
	{
	}
}
