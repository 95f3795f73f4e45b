using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Which to-do items to read from a Remote Desktop Manager Server.
	/// </summary>
	[Serializable]
	public class RDMSTodoFilter
	{
		public Guid? TodoID { get; set; }

		public Guid? ConnectionID { get; set; }

		public Guid[] UserInfoIDs { get; set; }

		public int[] Status { get; set; }

		public DateTime? DueStartDateTime { get; set; }

		public DateTime? DueEndDateTime { get; set; }

		public DateTime? CreationStartDateTime { get; set; }

		public DateTime? CreationEndDateTime { get; set; }

		public bool? Active { get; set; }
	}
}
