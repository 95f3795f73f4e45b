using System;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The entries of a data source changed since a version, with the version the server is at.
	/// </summary>
	[Serializable]
	public class ConnectionInfosEntity
	{
		public ConnectionInfoEntity[] Connections { get; set; }

		public byte[] Version { get; set; }

		public RDMOConnectionInfos ToRDMOConnectionInfos()
		{
			return new RDMOConnectionInfos
			{
				Connections = Connections ?? new ConnectionInfoEntity[0],
				Version = Version
			};
		}
	}
}
