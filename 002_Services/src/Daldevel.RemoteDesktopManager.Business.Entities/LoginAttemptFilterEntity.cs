using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Filter of the server's login attempts.
	/// </summary>
	[Serializable]
	public class LoginAttemptFilterEntity
	{
		public DateTime? FromDate { get; set; }

		public DateTime? ToDate { get; set; }

		public string UserName { get; set; }

		public bool? Success { get; set; }
	}
}
