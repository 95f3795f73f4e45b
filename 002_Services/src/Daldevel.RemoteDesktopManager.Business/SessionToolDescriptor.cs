namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Description of one session tool type.
	/// </summary>
	public class SessionToolDescriptor : SubTypeContactHandler
	{
	}
}
