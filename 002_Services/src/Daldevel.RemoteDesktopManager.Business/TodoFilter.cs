using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Which to-do items to read: by id, entry, assigned users, states, due and creation dates, active or not.
	/// </summary>
	[Serializable]
	public class TodoFilter
	{
		public Guid? TodoID { get; set; }

		public Guid? ConnectionID { get; set; }

		public Guid[] UserInfoID { get; set; }

		public int[] Status { get; set; }

		public DateTime? DueStartDateTime { get; set; }

		public DateTime? DueEndDateTime { get; set; }

		public DateTime? CreationStartDateTime { get; set; }

		public DateTime? CreationEndDateTime { get; set; }

		public bool? Active { get; set; }
	}
}
