using System;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What a server (RDMS, RDMO) says about a data source, as the data sources read it.
	/// </summary>
	[Serializable]
	public class RDMODataSourceInfo : DataSourceInfoEntity
	{
	}
}
