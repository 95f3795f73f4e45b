using System.Security;

namespace App.Connections
{
	/// <summary>
	/// The answer of the database credentials dialog (DialogService.ShowCredentialsDialog).
	/// </summary>
	public class DatabaseCredentials
	{
		public bool Cancel { get; set; }

		public string UserName { get; set; }

		public SecureString Password { get; set; }
	}
}
