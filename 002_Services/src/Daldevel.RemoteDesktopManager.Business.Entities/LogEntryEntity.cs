using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A connection log record as the server web API carries it (see <see cref="RDMOLogEntry"/>).
	/// </summary>
	[Serializable]
	public class LogEntryEntity : LogEntryEntityBase
	{
		public string SecurityGroup { get; set; }

		internal RDMOLogEntry ToRdmo()
		{
			RDMOLogEntry entry = ResultConverter.CopyProperties(this, new RDMOLogEntry());
			entry.SecurityGoup = SecurityGroup;
			return entry;
		}
	}
}
