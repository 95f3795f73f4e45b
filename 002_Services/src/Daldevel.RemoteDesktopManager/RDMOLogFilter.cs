using System;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Filter of the connection log records asked from a server (RDMS, RDMO).
	/// </summary>
	[Serializable]
	public class RDMOLogFilter : LogFilterEntity
	{
		public LogFilterEntity ConvertToLogFilterEntity()
		{
			return ResultConverter.CopyProperties(this, new LogFilterEntity());
		}
	}
}
