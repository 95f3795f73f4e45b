using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Web browser settings of an entry: its credentials, the ids of its login form's fields (autofill) and how the
	/// web browser extension finds it.
	/// </summary>
	[Serializable]
	public class WebBrowserConnection
	{
		public string UserName { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public string FormId { get; set; } = string.Empty;

		public string UserNameControlId { get; set; } = string.Empty;

		public string PasswordControlId { get; set; } = string.Empty;

		public string DomainControlId { get; set; } = string.Empty;

		public string SubmitControlId { get; set; } = string.Empty;

		public string CustomJavaScript { get; set; } = string.Empty;

		public bool EnableWebBrowserExtension { get; set; }

		public BrowserExtensionLinkerCompareType BrowserExtensionLinkerCompareType { get; set; }

		/// <summary>The entry matches the pages whose URL matches <see cref="RegularExpression"/>.</summary>
		public bool UseRegularExpression { get; set; }

		public string RegularExpression { get; set; } = string.Empty;
	}
}
