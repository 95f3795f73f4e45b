namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Answer of a server asked to send a second-factor code.
	/// </summary>
	public class TwoFactorResult
	{
		public bool Success { get; set; }

		public string Message { get; set; }
	}
}
