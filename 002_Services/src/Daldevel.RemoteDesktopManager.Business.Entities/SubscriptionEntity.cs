using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// An event subscription of a user or group on the server (e-mail notification of an event on a repository or entry).
	/// </summary>
	[Serializable]
	public class SubscriptionEntity
	{
		public Guid ID { get; set; }

		public Guid? UserID { get; set; }

		public Guid? GroupID { get; set; }

		public Guid? RepositoryID { get; set; }

		public string EventName { get; set; }

		public bool IsEnabled { get; set; }
	}
}
