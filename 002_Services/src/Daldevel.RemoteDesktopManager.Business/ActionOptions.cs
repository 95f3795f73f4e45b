namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The run of a batch action that its options screen shows.
	/// </summary>
	public class ActionOptions
	{
	}
}
