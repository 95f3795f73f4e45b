using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One saved version of a security group.
	/// </summary>
	[Serializable]
	public class GroupInfoHistoryEntity
	{
	}
}
