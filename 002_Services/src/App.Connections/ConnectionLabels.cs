using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace App.Connections
{
	/// <summary>
	/// Catalogue of the session types (the types an entry opens as a session), with the session handlers that
	/// open them, and the readers of the credentials, host and path of an entry whatever its type.
	/// </summary>
	public static class ConnectionLabels
	{
		#region Fields

		private static readonly List<ConnectionTypeInfo> descriptors = new List<ConnectionTypeInfo>();

		#endregion

		#region Constructors

		static ConnectionLabels()
		{
			RegisterBuiltInTypes();
		}

		#endregion

		#region Session types

		/// <summary>The session types.</summary>
		public static ConnectionTypeInfo[] ConnectionTypeDescriptors
		{
			get { return descriptors.ToArray(); }
		}

		/// <summary>Same list as <see cref="ConnectionTypeDescriptors"/>.</summary>
		public static ConnectionTypeInfo[] Entries
		{
			get { return ConnectionTypeDescriptors; }
		}

		/// <summary>Same list as <see cref="ConnectionTypeDescriptors"/>.</summary>
		public static ConnectionTypeInfo[] Handlers
		{
			get { return ConnectionTypeDescriptors; }
		}

		/// <summary>Same list as <see cref="ConnectionTypeDescriptors"/>, as catalogue items.</summary>
		public static ConnectionTypeInfo[] Providers
		{
			get { return ConnectionTypeDescriptors; }
		}

		/// <summary>Key of a session type (the type name followed by the sub type).</summary>
		public static string GetConnectionTypeLabel(ConnectionType connectionType, string subType)
		{
			return SubTypeContactHandler.BuildTypeId(connectionType, subType);
		}

		/// <summary>The description of a session type; for an add-on type (sub type set), the add-on type itself.</summary>
		public static ConnectionTypeInfo FindDescriptor(ConnectionType connectionType, string subType)
		{
			ConnectionTypeInfo typeOnly = null;
			foreach (ConnectionTypeInfo descriptor in descriptors)
			{
				if (descriptor.ConnectionType != connectionType)
				{
					continue;
				}
				if (string.Equals(descriptor.SubType, subType ?? string.Empty, StringComparison.OrdinalIgnoreCase))
				{
					return descriptor;
				}
				if (string.IsNullOrEmpty(descriptor.SubType))
				{
					typeOnly = descriptor;
				}
			}
			return typeOnly;
		}

		/// <summary>The application knows the session type.</summary>
		public static bool IsSupportedType(ConnectionType connectionType, string subType)
		{
			return FindDescriptor(connectionType, subType) != null;
		}

		/// <summary>Same as <see cref="IsSupportedType"/>.</summary>
		public static bool IsSupported(ConnectionType connectionType, string subType)
		{
			return IsSupportedType(connectionType, subType);
		}

		/// <summary>The session type of the entry is enabled and not excluded by the settings.</summary>
		public static bool IsAvailable(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}
			ConnectionTypeInfo descriptor = FindDescriptor(connection.ConnectionType, connection.ConnectionSubType);
			return descriptor != null && descriptor.IsEnabled && !ConnectionHelper.IsExcluded(descriptor);
		}

		#endregion

		#region Session handlers

		/// <summary>The session handler that opens the entries of a type: the session add-on registered for it.</summary>
		public static ConnectionAddOnEntry GetAddOn(ConnectionType connectionType, string subType)
		{
			if (AppServices.SessionAddOns == null)
			{
				return null;
			}

			ConnectionAddOnEntry typeOnly = null;
			foreach (ConnectionAddOnEntry entry in AppServices.SessionAddOns.Entries)
			{
				if (entry == null || entry.ConnectionType != connectionType)
				{
					continue;
				}
				if (string.Equals(entry.ConnectionSubType, subType ?? string.Empty, StringComparison.OrdinalIgnoreCase))
				{
					return entry;
				}
				if (string.IsNullOrEmpty(entry.ConnectionSubType) && typeOnly == null)
				{
					typeOnly = entry;
				}
			}
			return typeOnly;
		}

		/// <summary>Same as <see cref="GetAddOn"/>.</summary>
		public static ConnectionAddOnEntry FindAddOn(ConnectionType connectionType, string subType)
		{
			return GetAddOn(connectionType, subType);
		}

		/// <summary>Same as <see cref="GetAddOn"/>.</summary>
		public static ConnectionAddOnEntry GetHandler(ConnectionType connectionType, string subType)
		{
			return GetAddOn(connectionType, subType);
		}

		/// <summary>The session handler of the entry's type.</summary>
		public static ConnectionAddOnEntry GetHandler(Connection connection)
		{
			return connection == null ? null : GetAddOn(connection.ConnectionType, connection.ConnectionSubType);
		}

		/// <summary>What the log records when a session opened in an outside browser ends: nothing, its end cannot be seen.</summary>
		public static ConnectionLogCloseMode GetWebCloseMode(ConnectionType connectionType, string subType)
		{
			return ConnectionLogCloseMode.None;
		}

		/// <summary>Same as <see cref="GetWebCloseMode"/>.</summary>
		public static ConnectionLogCloseMode GetExternalLogCloseMode(ConnectionType connectionType, string subType)
		{
			return GetWebCloseMode(connectionType, subType);
		}

		/// <summary>What the log records when a session run by a process ends: the end, when the process exits.</summary>
		public static ConnectionLogCloseMode GetProcessCloseMode(ConnectionType connectionType, string subType)
		{
			return IsSupportedType(connectionType, subType) ? ConnectionLogCloseMode.SwitchOffLine : ConnectionLogCloseMode.None;
		}

		/// <summary>Same as <see cref="GetProcessCloseMode"/>.</summary>
		public static ConnectionLogCloseMode GetLogCloseMode(ConnectionType connectionType, string subType)
		{
			return GetProcessCloseMode(connectionType, subType);
		}

		#endregion

		#region Entry values

		/// <summary>The user name of the entry (of the credentials it holds, whatever its type).</summary>
		/// <param name="connection">The entry.</param>
		/// <param name="replaceVariables">Replace the variables the value holds.</param>
		public static string GetUserName(Connection connection, bool replaceVariables)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			string value;
			switch (connection.ConnectionType)
			{
				case ConnectionType.Credential:
					value = connection.Credentials.UserName;
					break;
				case ConnectionType.DataEntry:
					value = FirstNonEmpty(connection.DataEntry.UserName, connection.DataEntry.WebUserName, connection.DataEntry.Email);
					break;
				case ConnectionType.Contact:
					value = connection.MetaInformation.ContactUsername;
					break;
				default:
					value = connection.HostUserName;
					break;
			}
			return Expand(value, connection, replaceVariables);
		}

		/// <summary>The domain of the entry.</summary>
		public static string GetDomain(Connection connection, bool replaceVariables)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			string value;
			switch (connection.ConnectionType)
			{
				case ConnectionType.Credential:
					value = connection.Credentials.Domain;
					break;
				case ConnectionType.DataEntry:
					value = FirstNonEmpty(connection.DataEntry.Domain, connection.DataEntry.WebDomain);
					break;
				case ConnectionType.Contact:
					value = connection.MetaInformation.ContactDomain;
					break;
				default:
					value = connection.HostDomain;
					if (string.IsNullOrEmpty(value) && connection.DomainOverrideType == DomainOverrideType.FromMetaInformation)
					{
						value = connection.MetaInformation.Domain;
					}
					break;
			}
			return Expand(value, connection, replaceVariables);
		}

		/// <summary>The password of the entry.</summary>
		/// <param name="connection">The entry.</param>
		/// <param name="replaceVariables">Replace the variables the value holds.</param>
		public static string GetPassword(Connection connection, bool replaceVariables)
		{
			if (connection == null)
			{
				return string.Empty;
			}
			return Expand(GetStoredPassword(connection), connection, replaceVariables);
		}

		/// <summary>The password of the entry as stored, its variables not replaced.</summary>
		public static string GetEncryptedPassword(Connection connection)
		{
			return connection == null ? string.Empty : GetStoredPassword(connection);
		}

		/// <summary>A fingerprint of the password (SHA-256, hexadecimal); empty when there is no password.</summary>
		public static string GetPasswordFingerprint(Connection connection, bool replaceVariables)
		{
			string password = GetPassword(connection, replaceVariables);
			if (string.IsNullOrEmpty(password))
			{
				return string.Empty;
			}

			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(password));
				StringBuilder builder = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					builder.Append(b.ToString("x2", CultureInfo.InvariantCulture));
				}
				return builder.ToString();
			}
		}

		/// <summary>The host the entry opens.</summary>
		public static string GetHostName(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.Group:
					return FirstNonEmpty(connection.GroupDetails.Host, connection.Host);
				case ConnectionType.DataEntry:
					if (!string.IsNullOrEmpty(connection.DataEntry.Host))
					{
						return connection.DataEntry.Host;
					}
					Uri uri;
					if (Uri.TryCreate(connection.DataEntry.Url, UriKind.Absolute, out uri))
					{
						return uri.Host;
					}
					return connection.DataEntry.Url ?? string.Empty;
				default:
					return connection.Host ?? string.Empty;
			}
		}

		/// <summary>The port of the entry's host: the one set on the entry, else the default port of its type (0 when it has none).</summary>
		public static int GetPortOrDefault(Connection connection)
		{
			if (connection == null)
			{
				return 0;
			}

			if (connection.HostPort > 0)
			{
				return connection.HostPort;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.RDPConfigured:
				case ConnectionType.RDPFilename:
					return 3389;
				case ConnectionType.VNC:
				case ConnectionType.AppleRemoteDesktop:
					return 5900;
				case ConnectionType.SSHShell:
				case ConnectionType.SFTP:
				case ConnectionType.SCP:
					return 22;
				case ConnectionType.Telnet:
					return 23;
				case ConnectionType.FTP:
					return 21;
				default:
					return 0;
			}
		}

		/// <summary>The private key a credential entry holds; null when it holds none.</summary>
		public static DataPrivateKey GetPrivateKey(Connection connection, bool replaceVariables)
		{
			if (connection == null || connection.ConnectionType != ConnectionType.Credential || connection.Credentials.CredentialType != CredentialResolverConnectionType.SshKey)
			{
				return null;
			}
			if (string.IsNullOrEmpty(connection.Credentials.PrivateKeyData))
			{
				return null;
			}

			return new DataPrivateKey
			{
				PrivateKey = connection.Credentials.PrivateKeyData,
				PassPhrase = Expand(connection.Credentials.PrivateKeyPassPhrase, connection, replaceVariables)
			};
		}

		/// <summary>The private key the entry holds itself, without following a link to another entry; null when it holds none.</summary>
		public static DataPrivateKey TryFromConnectionOnly(Connection connection, bool replaceVariables)
		{
			if (connection == null || string.IsNullOrEmpty(connection.Credentials.PrivateKeyData))
			{
				return null;
			}

			return new DataPrivateKey
			{
				PrivateKey = connection.Credentials.PrivateKeyData,
				PassPhrase = Expand(connection.Credentials.PrivateKeyPassPhrase, connection, replaceVariables)
			};
		}

		/// <summary>Copies the private key (and its pass phrase) into the entry's own credentials.</summary>
		public static void ApplyPrivateKey(Connection connection, DataPrivateKey privateKey)
		{
			if (connection == null || privateKey == null)
			{
				return;
			}

			connection.Credentials.PrivateKeyData = privateKey.PrivateKey;
			connection.Credentials.PrivateKeyPassPhrase = privateKey.PassPhrase;
		}

		/// <summary>The connection string a credential entry holds; null when it holds none.</summary>
		public static DataConnectionString GetDataConnectionString(Connection connection, bool replaceVariables)
		{
			if (connection == null || connection.ConnectionType != ConnectionType.Credential || string.IsNullOrEmpty(connection.Credentials.ConnectionString))
			{
				return null;
			}

			return new DataConnectionString
			{
				ConnectionString = Expand(connection.Credentials.ConnectionString, connection, replaceVariables)
			};
		}

		/// <summary>Path of the entry in the tree: its folder and its name ("Folder\Sub folder\Name").</summary>
		public static string GetPath(Connection connection)
		{
			if (connection == null)
			{
				return string.Empty;
			}

			string group = connection.GroupMain;
			if (string.IsNullOrEmpty(group))
			{
				return connection.NameExpanded;
			}
			if (connection.ConnectionType == ConnectionType.Group)
			{
				return group;
			}
			return group + "\\" + connection.NameExpanded;
		}

		/// <summary>Where the machine of the entry stands (its site).</summary>
		public static string GetConnectionLocation(Connection connection, bool replaceVariables)
		{
			if (connection == null)
			{
				return string.Empty;
			}
			return Expand(connection.MetaInformation.Site, connection, replaceVariables);
		}

		/// <summary>Asks the user to confirm the opening of the entry.</summary>
		public static bool ConfirmOpen(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}
			return AppServices.Dialogs.Confirm(string.Format(CultureInfo.CurrentCulture, "Open \"{0}\"?", connection.NameFormatted), false);
		}

		#endregion

		#region Private methods

		private static string GetStoredPassword(Connection connection)
		{
			switch (connection.ConnectionType)
			{
				case ConnectionType.Credential:
					return connection.Credentials.Password ?? string.Empty;
				case ConnectionType.DataEntry:
					return FirstNonEmpty(connection.DataEntry.Password, connection.DataEntry.WebPassword, connection.DataEntry.EmailPOP3Password,
						connection.DataEntry.EmailIMAPPassword, connection.DataEntry.EmailSMTPPassword);
				case ConnectionType.Contact:
					return connection.MetaInformation.ContactPassword ?? string.Empty;
				default:
					return connection.HostPassword ?? string.Empty;
			}
		}

		private static string Expand(string value, Connection connection, bool replaceVariables)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			if (!replaceVariables || !VariableExpander.ContainsVariable(value))
			{
				return value;
			}
			return VariableExpander.ExpandVariablesNoEnvironment(value, false, connection, 0);
		}

		private static string FirstNonEmpty(params string[] values)
		{
			foreach (string value in values)
			{
				if (!string.IsNullOrEmpty(value))
				{
					return value;
				}
			}
			return string.Empty;
		}

		private static void RegisterBuiltInTypes()
		{
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.RDPConfigured, string.Empty, "Microsoft Remote Desktop (RDP)"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.RDPFilename, string.Empty, "Microsoft Remote Desktop (RDP file)"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.VNC, string.Empty, "VNC"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.WebBrowser, string.Empty, "Web browser (http/https)"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.SSHShell, string.Empty, "SSH shell"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.Telnet, string.Empty, "Telnet"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.RLogin, string.Empty, "RLogin"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.Putty, string.Empty, "Terminal (PuTTY settings)"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.FTP, string.Empty, "FTP"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.SFTP, string.Empty, "SFTP"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.SCP, string.Empty, "SCP"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.AppleRemoteDesktop, string.Empty, "Apple Remote Desktop"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.TeamViewer, string.Empty, "TeamViewer"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.LogMeIn, string.Empty, "LogMeIn"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.Command, string.Empty, "Command line"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.IntelAMT, string.Empty, "Intel AMT"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.VPN, string.Empty, "VPN"));
			descriptors.Add(new ConnectionTypeInfo(ConnectionType.AddOn, string.Empty, "Add-on"));
		}

		#endregion
	}
}
