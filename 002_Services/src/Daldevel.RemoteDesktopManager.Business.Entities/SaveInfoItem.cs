using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Outcome of the save of one item of a list saved at once.
	/// </summary>
	[Serializable]
	public class SaveInfoItem
	{
		public Guid ID { get; set; }

		public SaveResult Result { get; set; }

		public string ErrorMessage { get; set; }
	}
}
