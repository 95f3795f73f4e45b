using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Information kept about an entry: inventory, contact, custom fields, password history.
	/// </summary>
	[Serializable]
	public class ConnectionMetaInformation
	{
		#region Inventory

		public string MachineName { get; set; } = string.Empty;

		public string VirtualMachineName { get; set; } = string.Empty;

		public string IP { get; set; } = string.Empty;

		public string MAC { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public string SerialNumber { get; set; } = string.Empty;

		public string ServiceTag { get; set; } = string.Empty;

		public string Architecture { get; set; } = string.Empty;

		public string Cpu { get; set; } = string.Empty;

		public string Memory { get; set; } = string.Empty;

		public string Site { get; set; } = string.Empty;

		public string Department { get; set; } = string.Empty;

		public string SupportServiceLevel { get; set; } = string.Empty;

		public string ServerRemoteManagementUrl { get; set; } = string.Empty;

		#endregion

		#region Contact

		public ContactConnectionType ContactType { get; set; }

		public string ConnectionSubType { get; set; } = string.Empty;

		/// <summary>Where the contact fields are read from.</summary>
		public ContactMode ContactMode { get; set; }

		/// <summary>Id of the contact entry used when <see cref="ContactMode"/> is Connection.</summary>
		public string ContactLinkID { get; set; } = string.Empty;

		public string Company { get; set; } = string.Empty;

		public string Email { get; set; } = string.Empty;

		public string ContactUsername { get; set; } = string.Empty;

		public string ContactPassword { get; set; } = string.Empty;

		public string ContactDomain { get; set; } = string.Empty;

		#endregion

		#region Custom fields

		public string CustomField1Title { get; set; } = string.Empty;

		public string CustomField1Value { get; set; } = string.Empty;

		public bool CustomField1Hidden { get; set; }

		public string CustomField2Title { get; set; } = string.Empty;

		public string CustomField2Value { get; set; } = string.Empty;

		public bool CustomField2Hidden { get; set; }

		public string CustomField3Title { get; set; } = string.Empty;

		public string CustomField3Value { get; set; } = string.Empty;

		public bool CustomField3Hidden { get; set; }

		public string CustomField4Title { get; set; } = string.Empty;

		public string CustomField4Value { get; set; } = string.Empty;

		public bool CustomField4Hidden { get; set; }

		public string CustomField5Title { get; set; } = string.Empty;

		public string CustomField5Value { get; set; } = string.Empty;

		public bool CustomField5Hidden { get; set; }

		#endregion

		#region Sessions

		/// <summary>May the entry be opened more than once at a time.</summary>
		public DefaultBoolean AllowMultipleConnections { get; set; }

		/// <summary>The entry serves as a jump host for others.</summary>
		public bool IsJumpHost { get; set; }

		/// <summary>Open a new jump host session rather than reuse an open one.</summary>
		public bool JumpForceNewSession { get; set; }

		/// <summary>Date after which the entry is expired.</summary>
		public DateTime? Expiration { get; set; }

		#endregion

		/// <summary>Former passwords, the newest last.</summary>
		public ConnectionPasswordHistory[] PasswordHistory { get; set; } = new ConnectionPasswordHistory[0];

		[XmlIgnore]
		public bool IsExpired
		{
			get { return Expiration.HasValue && Expiration.Value <= DateTime.Now; }
		}

		/// <summary>Adds a password to the history, unless it is empty or the same as the last one.</summary>
		/// <param name="password">The password.</param>
		/// <param name="isInitial">It is the password the entry had before its history was kept.</param>
		public void AddPasswordHistory(string password, bool isInitial)
		{
			if (string.IsNullOrEmpty(password))
			{
				return;
			}

			List<ConnectionPasswordHistory> history = new List<ConnectionPasswordHistory>(PasswordHistory ?? new ConnectionPasswordHistory[0]);
			if (history.Count > 0 && history[history.Count - 1].Password == password)
			{
				return;
			}

			history.Add(new ConnectionPasswordHistory
			{
				Password = password,
				ModifiedBy = Environment.UserName,
				ModifiedDateTime = DateTime.Now,
				IsInitial = isInitial
			});
			PasswordHistory = history.ToArray();
		}

		/// <summary>Fills what a hand-written or older entry may lack.</summary>
		public void EnsureDefaults()
		{
			if (PasswordHistory == null)
			{
				PasswordHistory = new ConnectionPasswordHistory[0];
			}
		}
	}
}
