using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// Answer to the Duo authentication: a passcode typed by the user, or the login the Duo push gave.
	/// </summary>
	public class DuoAuthenticationResult
	{
		public bool Canceled { get; set; }

		public string Passcode { get; set; }

		public RDMSLoginInfo LoginInfo { get; set; }
	}
}
