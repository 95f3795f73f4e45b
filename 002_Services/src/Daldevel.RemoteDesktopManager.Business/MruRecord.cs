using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One recently opened entry, as kept in the user settings.
	/// </summary>
	[Serializable]
	public class MruRecord
	{
		/// <summary>Id of the entry.</summary>
		public Guid ID { get; set; }

		/// <summary>When the entry was last opened.</summary>
		public DateTime Date { get; set; }
	}
}
