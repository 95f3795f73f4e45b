using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Outcome of the save of one item of a list saved at once.
	/// </summary>
	[Serializable]
	public class SaveInfoItem
	{
	}
}
