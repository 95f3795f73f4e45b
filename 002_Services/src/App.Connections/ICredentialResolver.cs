using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The credential types, and the resolution of the credentials an entry takes from a credential entry.
	/// </summary>
	public interface ICredentialResolver
	{
		CredentialTypeInfo[] Connections { get; }
	}
}
