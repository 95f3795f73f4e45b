namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What the entry editor answered.
	/// </summary>
	public class ConnectionEditResult
	{
		/// <summary>The entry was changed and the change accepted.</summary>
		public bool Edited { get; set; }
	}
}
