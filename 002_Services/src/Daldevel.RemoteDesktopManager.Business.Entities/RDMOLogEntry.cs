using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A connection log record (an entry opened, closed or failed) sent to a server (RDMS, RDMO).
	/// </summary>
	[Serializable]
	public class RDMOLogEntry : LogEntryEntityBase
	{
		/// <summary>
		/// Security group of the entry (id as text); the spelling is the one the callers use.
		/// </summary>
		public string SecurityGoup { get; set; }

		public LogEntryEntity ToLogEntryEntity()
		{
			LogEntryEntity entity = ResultConverter.CopyProperties(this, new LogEntryEntity());
			entity.SecurityGroup = SecurityGoup;
			return entity;
		}
	}
}
