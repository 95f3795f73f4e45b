using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A to-do assignment as the server web API carries it.
	/// </summary>
	[Serializable]
	public class TodoUsersEntity
	{
		public Guid ID { get; set; }

		public Guid TodoID { get; set; }

		public Guid ConnectionID { get; set; }

		public Guid? UserInfoID { get; set; }

		public string Comment { get; set; }

		public int Status { get; set; }
	}
}
