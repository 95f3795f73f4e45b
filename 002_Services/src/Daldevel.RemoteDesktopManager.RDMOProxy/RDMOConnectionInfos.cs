using System;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// The entries of a data source changed since a version (as sent by the server, see
	/// <see cref="App.Connections.ResultConverter.ConvertConnectionInfoMetaDataToConnectionInfoData"/>), with the server's version.
	/// </summary>
	[Serializable]
	public class RDMOConnectionInfos
	{
		public ConnectionInfoEntity[] Connections { get; set; }

		public byte[] Version { get; set; }
	}
}
