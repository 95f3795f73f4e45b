using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One run of the server's database backup job.
	/// </summary>
	[Serializable]
	public class BackupLogEntity
	{
	}
}
