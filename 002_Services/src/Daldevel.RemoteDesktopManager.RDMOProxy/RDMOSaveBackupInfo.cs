using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Description of an online backup being saved (the backup itself is sent apart).
	/// </summary>
	[Serializable]
	public class RDMOSaveBackupInfo
	{
		public string DataSourceName { get; set; }

		public string MachineName { get; set; }

		public string UserName { get; set; }

		public int EntryCount { get; set; }

		public int ItemCount { get; set; }

		public bool ManualBackup { get; set; }

		public bool Star { get; set; }
	}
}
