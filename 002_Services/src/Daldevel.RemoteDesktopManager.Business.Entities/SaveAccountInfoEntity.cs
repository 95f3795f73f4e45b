using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Changes of the account sent to the server.
	/// </summary>
	[Serializable]
	public class SaveAccountInfoEntity
	{
	}
}
