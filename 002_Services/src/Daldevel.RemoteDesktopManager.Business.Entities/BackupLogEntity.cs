using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One run of the server's database backup job.
	/// </summary>
	[Serializable]
	public class BackupLogEntity
	{
		public int ID { get; set; }

		public string DatabaseName { get; set; }

		public DateTime Date { get; set; }

		public string FileName { get; set; }

		public bool Success { get; set; }

		public string Message { get; set; }
	}
}
