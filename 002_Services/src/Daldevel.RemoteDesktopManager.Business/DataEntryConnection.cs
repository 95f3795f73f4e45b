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

		/// <summary>Same list as <see cref="ConnectionTypes"/>.</summary>
		[XmlIgnore]
		public List<DataEntryConnectionTypeInfo> ConnectionTypeInfos
		{
			get { return ConnectionTypes; }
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
