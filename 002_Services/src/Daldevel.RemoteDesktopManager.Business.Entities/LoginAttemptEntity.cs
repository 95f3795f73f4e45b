using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A login attempt recorded by the server.
	/// </summary>
	[Serializable]
	public class LoginAttemptEntity
	{
		public int ID { get; set; }

		public DateTime Date { get; set; }

		public string UserName { get; set; }

		public string MachineName { get; set; }

		public string IPAddress { get; set; }

		public bool Success { get; set; }

		public string Message { get; set; }
	}
}
