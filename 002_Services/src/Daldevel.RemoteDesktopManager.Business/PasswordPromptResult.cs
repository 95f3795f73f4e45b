namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Answer to a password (or e-mail and password) prompt.
	/// </summary>
	public class PasswordPromptResult
	{
		public bool Canceled { get; set; }

		public string Email { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// The user asked to sign in automatically next time.
		/// </summary>
		public bool AutomaticSignIn { get; set; }
	}
}
