using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of a data entry (web login, e-mail account, software serial...).
	/// </summary>
	[Serializable]
	public class DataEntryConnection
	{
		/// <summary>The kinds this data entry holds.</summary>
		public List<DataEntryConnectionTypeInfo> ConnectionTypes { get; set; } = new List<DataEntryConnectionTypeInfo>();

		public DataEntryAction DefaultAction { get; set; }

		public ConnectionDisplayMode ViewUrlDisplayMode { get; set; }

		public string CredentialConnectionID { get; set; } = string.Empty;

		public string Url { get; set; } = string.Empty;

		public string Host { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public string WebUserName { get; set; } = string.Empty;

		public string WebPassword { get; set; } = string.Empty;

		public string WebDomain { get; set; } = string.Empty;

		public string Email { get; set; } = string.Empty;

		public string EmailPOP3Password { get; set; } = string.Empty;

		public string EmailIMAPPassword { get; set; } = string.Empty;

		public string EmailSMTPPassword { get; set; } = string.Empty;

		public string Software { get; set; } = string.Empty;

		public string SoftwareVersion { get; set; } = string.Empty;

		public string SoftwareUserName { get; set; } = string.Empty;

		public string SoftwareSerials { get; set; } = string.Empty;

		#region Web browser extension

		/// <summary>The credentials of the entry (its user name and password) are offered to the web browser extension.</summary>
		public bool EnableWebBrowserExtension { get; set; }

		/// <summary>The web credentials of the entry (its web user name and password) are offered to the web browser extension.</summary>
		public bool WebEnableWebBrowserExtension { get; set; }

		/// <summary>The URL is a regular expression.</summary>
		public bool UrlUseRegularExpression { get; set; }

		public bool WebUrlUseRegularExpression { get; set; }

		public BrowserExtensionLinkerCompareType BrowserExtensionLinkerCompareTypeAccount { get; set; }

		public BrowserExtensionLinkerCompareType BrowserExtensionLinkerCompareTypeWeb { get; set; }

		public string UsernameHtmlElementName { get; set; } = string.Empty;

		public string PasswordHtmlElementName { get; set; } = string.Empty;

		public string DomainHtmlElementName { get; set; } = string.Empty;

		public string SubmitHtmlElementName { get; set; } = string.Empty;

		public string WebUsernameHtmlElementName { get; set; } = string.Empty;

		public string WebPasswordHtmlElementName { get; set; } = string.Empty;

		public string WebDomainHtmlElementName { get; set; } = string.Empty;

		public string WebSubmitHtmlElementName { get; set; } = string.Empty;

		public string CustomJavaScript { get; set; } = string.Empty;

		#endregion

		/// <summary>Same list as <see cref="ConnectionTypes"/>.</summary>
		[XmlIgnore]
		public DataEntryConnectionTypeInfo[] ConnectionTypeInfos
		{
			get { return ConnectionTypes == null ? new DataEntryConnectionTypeInfo[0] : ConnectionTypes.ToArray(); }
			set { ConnectionTypes = new List<DataEntryConnectionTypeInfo>(value ?? new DataEntryConnectionTypeInfo[0]); }
		}

		public bool HasConnectionType(DataEntryConnectionType type)
		{
			if (ConnectionTypes == null)
			{
				return false;
			}
			foreach (DataEntryConnectionTypeInfo info in ConnectionTypes)
			{
				if (info != null && info.DataEntryConnectionType == type)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Same as <see cref="HasConnectionType"/>.</summary>
		public bool ContainsAttachment(DataEntryConnectionType type)
		{
			return HasConnectionType(type);
		}
	}
}
