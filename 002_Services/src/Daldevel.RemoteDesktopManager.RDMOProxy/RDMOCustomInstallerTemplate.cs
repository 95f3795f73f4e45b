using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A template a custom installer is built from.
	/// </summary>
	[Serializable]
	public class RDMOCustomInstallerTemplate
	{
	}
}
