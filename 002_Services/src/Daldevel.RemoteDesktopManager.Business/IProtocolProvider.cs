namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Builds the links of the program's URL protocol.
	/// </summary>
	public interface IProtocolProvider
	{
	}
}
