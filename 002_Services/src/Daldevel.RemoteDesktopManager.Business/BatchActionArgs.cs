namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What a batch action needs for a run over the selected entries (its options, the script...); each action derives its own.
	/// </summary>
	public class BatchActionArgs
	{
	}
}
