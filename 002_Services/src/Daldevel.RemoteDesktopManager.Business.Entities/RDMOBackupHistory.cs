using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One online backup of a data source.
	/// </summary>
	[Serializable]
	public class RDMOBackupHistory
	{
	}
}
