namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Where the domain of an entry is taken from.
	/// </summary>
	public enum DomainOverrideType
	{
		None,
		FromHost,
		FromMetaInformation
	}
}
