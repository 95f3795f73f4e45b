using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The entry overrides of a user sent to the server.
	/// </summary>
	[Serializable]
	public class RDMOConnectionOverrideInfo : ConnectionOverrideInfoEntity
	{
		public ConnectionOverrideInfoEntity ConvertToRDMOConnectionOverrideInfo()
		{
			return new ConnectionOverrideInfoEntity { ID = ID, Data = Data };
		}
	}
}
