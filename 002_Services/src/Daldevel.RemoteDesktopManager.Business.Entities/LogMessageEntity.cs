using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// An administration log message of the server (logins, changes of settings...).
	/// </summary>
	[Serializable]
	public class LogMessageEntity
	{
		public int ID { get; set; }

		public int Category { get; set; }

		public int MessageType { get; set; }

		public DateTime Date { get; set; }

		public string UserName { get; set; }

		public string MachineName { get; set; }

		public string Message { get; set; }
	}
}
