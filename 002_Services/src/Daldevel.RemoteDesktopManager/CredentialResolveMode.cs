namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How linked credentials are resolved.
	/// </summary>
	public enum CredentialResolveMode
	{
		Default,
		Silent,
		FileSystem,
		FromPath
	}
}
