using System.Security;

namespace App.Connections
{
	/// <summary>
	/// How entries are exported to a file.
	/// </summary>
	public class ExportOptions
	{
		/// <summary>Keep the passwords in the file.</summary>
		public bool IncludeCredentials { get; set; }

		/// <summary>When set, the file is encrypted with it.</summary>
		public SecureString Password { get; set; }
	}
}
