namespace App.Connections
{
	/// <summary>
	/// Answer to the login dialog of a server data source.
	/// </summary>
	public class LoginDialogResult
	{
		public bool Canceled { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// The user chose to work offline instead of logging in.
		/// </summary>
		public bool GoOffline { get; set; }
	}
}
