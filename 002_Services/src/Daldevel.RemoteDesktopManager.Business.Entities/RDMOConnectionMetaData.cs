using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The readable part of an entry sent to the server beside its (possibly encrypted) data: type, name, group, image.
	/// </summary>
	[Serializable]
	public class RDMOConnectionMetaData : ConnectionMetaDataEntity
	{
	}
}
