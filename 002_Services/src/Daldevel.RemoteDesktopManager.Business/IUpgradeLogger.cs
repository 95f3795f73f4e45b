namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Receives the progress messages of a database upgrade.
	/// </summary>
	public interface IUpgradeLogger
	{
		void Invoke(string message);
	}
}
