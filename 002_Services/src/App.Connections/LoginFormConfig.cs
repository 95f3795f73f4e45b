namespace App.Connections
{
	/// <summary>
	/// What the autofill of a web login form needs: the credentials and the id or name of each field of the form
	/// (LoginFormFiller in a WebKit view, LoginFormFiller2 in a WinForms web browser).
	/// </summary>
	public class LoginFormConfig
	{
		public string UserName { get; set; }

		public string Password { get; set; }

		public string Domain { get; set; }

		/// <summary>Id or name of the form; empty for any form of the page.</summary>
		public string FormId { get; set; }

		public string UserNameControlId { get; set; }

		public string PasswordControlId { get; set; }

		public string DomainControlId { get; set; }

		public string SubmitControlId { get; set; }

		/// <summary>Submit the form once it is filled.</summary>
		public bool AutoSubmit { get; set; }

		/// <summary>Submit the form even when no user name field was filled.</summary>
		public bool SubmitWithoutUserName { get; set; }
	}
}
