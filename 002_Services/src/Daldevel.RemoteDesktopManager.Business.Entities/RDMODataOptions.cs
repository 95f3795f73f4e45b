using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// What the client already has when it asks a server (RDMS, RDMO) for the data source settings.
	/// </summary>
	[Serializable]
	public class RDMODataOptions : DataOptionsEntity
	{
	}
}
