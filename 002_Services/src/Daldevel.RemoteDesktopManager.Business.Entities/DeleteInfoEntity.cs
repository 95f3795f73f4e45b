using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Answer of a delete on the server: the outcome and the id of the deleted item.
	/// </summary>
	[Serializable]
	public class DeleteInfoEntity : BaseResultEntity
	{
	}
}
