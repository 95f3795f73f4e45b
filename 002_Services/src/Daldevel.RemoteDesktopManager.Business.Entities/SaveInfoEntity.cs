using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Answer of a save on the server: the outcome, the saved item's id and whether it existed before the save.
	/// </summary>
	[Serializable]
	public class SaveInfoEntity : BaseResultEntity
	{
		public Guid? ID { get; set; }

		public bool? Exists { get; set; }
	}
}
