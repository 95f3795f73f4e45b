namespace App.Connections
{
	/// <summary>
	/// An entry (its credentials and the names of its login form's fields) sent to the web browser extension.
	/// </summary>
	public class Entry
	{
		public string Name { get; set; }

		public string Login { get; set; }

		public string Password { get; set; }

		public string Domain { get; set; }

		public string Uuid { get; set; }

		public string UsernameHtmlElementName { get; set; }

		public string PasswordHtmlElementName { get; set; }

		public string DomainHtmlElementName { get; set; }

		public string SubmitHtmlElementName { get; set; }

		public string CustomJavascript { get; set; }
	}
}
