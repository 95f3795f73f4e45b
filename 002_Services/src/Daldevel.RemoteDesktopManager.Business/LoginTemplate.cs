using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A built-in web login: a well-known site and its login form.
	/// </summary>
	public class LoginTemplate
	{
		public LoginTemplate(string name, string displayName, string url, DataEntryTemplateGroup templateGroup, ImageResource image)
		{
			Name = name ?? string.Empty;
			DisplayName = displayName ?? string.Empty;
			Urls = string.IsNullOrEmpty(url) ? new string[0] : new[] { url };
			TemplateGroup = templateGroup;
			Image = image;
		}

		public string Name { get; private set; }

		public string DisplayName { get; private set; }

		/// <summary>Login page addresses of the site, the main one first.</summary>
		public string[] Urls { get; private set; }

		public DataEntryTemplateGroup TemplateGroup { get; private set; }

		public ImageResource Image { get; private set; }

		/// <summary>Name or id of the user name field of the login form.</summary>
		public string HtmlUserNameOrID { get; set; }

		/// <summary>Name or id of the password field of the login form.</summary>
		public string HtmlPasswordNameOrID { get; set; }

		/// <summary>Name or id of the submit button of the login form.</summary>
		public string HtmlSubmitNameOrID { get; set; }
	}
}
