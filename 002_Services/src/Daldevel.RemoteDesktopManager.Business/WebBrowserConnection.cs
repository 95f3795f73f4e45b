using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Web browser settings of an entry: its credentials, the ids of its login form's fields (autofill) and how the
	/// web browser extension finds it.
	/// </summary>
	[Serializable]
	public class WebBrowserConnection
	{
		/// <summary>The entry these settings belong to.</summary>
		[XmlIgnore]
		internal Connection Owner { get; set; }

		/// <summary>The web credentials are the entry's own (its host user name, password and domain).</summary>
		[XmlIgnore]
		public string UserName
		{
			get { return Owner == null ? string.Empty : Owner.HostUserName; }
			set { Owner.HostUserName = value; }
		}

		[XmlIgnore]
		public string Password
		{
			get { return Owner == null ? string.Empty : Owner.HostPassword; }
			set { Owner.HostPassword = value; }
		}

		[XmlIgnore]
		public string Domain
		{
			get { return Owner == null ? string.Empty : Owner.HostDomain; }
			set { Owner.HostDomain = value; }
		}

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
