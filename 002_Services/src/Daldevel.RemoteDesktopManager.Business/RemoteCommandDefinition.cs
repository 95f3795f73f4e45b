using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A remote command the server can run on the hosts of the entries.
	/// </summary>
	[Serializable]
	public class RemoteCommandDefinition
	{
	}
}
