namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A "copy to clipboard" action offered for a data entry.
	/// </summary>
	public class ClipboardAction
	{
		/// <summary>The action is offered for the entry when it has something to copy; this base copies nothing.</summary>
		public bool ShouldDisplay(Connection connection)
		{
			return false;
		}
	}
}
