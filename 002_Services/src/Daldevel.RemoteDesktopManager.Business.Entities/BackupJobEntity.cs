using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The server's database backup job settings.
	/// </summary>
	[Serializable]
	public class BackupJobEntity
	{
		public bool IsEnabled { get; set; }

		public string BackupPath { get; set; }

		public int IntervalHours { get; set; }

		public int KeepCount { get; set; }

		public DateTime? LastBackup { get; set; }
	}
}
