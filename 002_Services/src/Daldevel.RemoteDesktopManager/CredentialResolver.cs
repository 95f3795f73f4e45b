using System;
using System.Collections.Generic;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Catalogue of the credential types, and the resolver that copies the credentials of a linked credential
	/// entry into the entry that uses them.
	/// </summary>
	public static class CredentialResolver
	{
		#region Fields

		private static readonly List<CredentialTypeInfo> descriptors = new List<CredentialTypeInfo>();

		#endregion

		#region Constructors

		static CredentialResolver()
		{
			foreach (CredentialResolverConnectionType credentialType in Enum.GetValues(typeof(CredentialResolverConnectionType)))
			{
				string description = credentialType == CredentialResolverConnectionType.None ? "User name and password" : credentialType.ToString();
				descriptors.Add(new CredentialTypeInfo(credentialType, string.Empty, description));
			}
		}

		#endregion

		#region Credential types

		/// <summary>The credential types.</summary>
		public static CredentialTypeInfo[] ConnectionTypeDescriptors
		{
			get { return descriptors.ToArray(); }
		}

		/// <summary>Same list as <see cref="ConnectionTypeDescriptors"/>.</summary>
		public static CredentialTypeInfo[] Handlers
		{
			get { return ConnectionTypeDescriptors; }
		}

		/// <summary>Same list as <see cref="ConnectionTypeDescriptors"/>, as catalogue items.</summary>
		public static CredentialTypeInfo[] Providers
		{
			get { return ConnectionTypeDescriptors; }
		}

		/// <summary>Key of a credential type (the type name followed by the sub type).</summary>
		public static string GetConnectionTypeLabel(CredentialResolverConnectionType credentialType, string subType)
		{
			return SubTypeContactHandler.BuildTypeId(credentialType, subType);
		}

		#endregion

		#region Resolution

		/// <summary>
		/// Copies the user name, password and domain of a credential entry into the credentials of an entry.
		/// </summary>
		/// <param name="connection">The entry that uses the credentials.</param>
		/// <param name="credentialConnectionId">Id of the credential entry; nothing is done when it is empty.</param>
		/// <param name="destination">Which credentials of the entry receive them.</param>
		/// <param name="searchString">For a credential type that searches an outside repository, the text searched.</param>
		/// <param name="mode">How the credentials are resolved.</param>
		/// <returns>True when the credentials were copied.</returns>
		public static bool ResolveCredentials(Connection connection, string credentialConnectionId, CredentialRepositoryDestination destination, string searchString, CredentialResolveMode mode)
		{
			return SaveCredentials(connection, credentialConnectionId, destination, mode) != null;
		}

		/// <summary>
		/// Copies the user name, password and domain of a credential entry into the credentials of an entry.
		/// </summary>
		/// <returns>The credentials copied; null when there were none to copy.</returns>
		public static ConnectionOpenResult SaveCredentials(Connection connection, string credentialConnectionId, CredentialRepositoryDestination destination, CredentialResolveMode mode)
		{
			if (connection == null || string.IsNullOrEmpty(credentialConnectionId))
			{
				return null;
			}

			Connection credential = ConnectionHelper.FindConnectionById(credentialConnectionId);
			if (credential == null || ReferenceEquals(credential, connection))
			{
				if (mode != CredentialResolveMode.Silent)
				{
					ConnectionLogHelper.WriteDebugLog(string.Format("The credential entry {0} of \"{1}\" was not found.", credentialConnectionId, connection.Name), DebugLevel.Connections, false);
				}
				return null;
			}

			// Only the credentials held by the data source itself can be copied; the outside password managers
			// are reached by their own providers.
			if (credential.ConnectionType == ConnectionType.Credential && credential.Credentials.CredentialType != CredentialResolverConnectionType.None)
			{
				return null;
			}

			ConnectionOpenResult result = new ConnectionOpenResult
			{
				UserName = ConnectionLabels.GetUserName(credential, true),
				Password = ConnectionLabels.GetPassword(credential, true),
				Domain = ConnectionLabels.GetDomain(credential, true)
			};
			SetCredentials(connection, destination, result);
			return result;
		}

		/// <summary>Copies the credentials of a credential entry's settings into the credentials of an entry.</summary>
		public static ConnectionOpenResult ResolveFromCredentialsConnection(CredentialsConnection credentials, Connection connection, CredentialRepositoryDestination destination, CredentialResolveMode mode)
		{
			ConnectionOpenResult result = new ConnectionOpenResult { UserName = credentials.UserName, Password = credentials.Password, Domain = credentials.Domain };
			SetCredentials(connection, destination, result);
			return result;
		}

		/// <summary>The credentials an entry opens with: those of its credential entry when it has one, else its own.</summary>
		public static CredentialResult ResolveCredentials(Connection connection, Connection credentialConnection, string salt, string credentialSalt)
		{
			Connection source = credentialConnection ?? connection;
			return new CredentialResult
			{
				UserName = ConnectionLabels.GetUserName(source, true),
				Password = ConnectionLabels.GetPassword(source, true),
				Domain = ConnectionLabels.GetDomain(source, true)
			};
		}

		/// <summary>Makes an entry take its credentials where another takes them: the same credential entry and the same own credentials.</summary>
		public static void SyncConnections(Connection copyFrom, Connection copyTo)
		{
			copyTo.CredentialConnectionID = copyFrom.CredentialConnectionID;
			copyTo.HostUserName = copyFrom.HostUserName;
			copyTo.HostPassword = copyFrom.HostPassword;
			copyTo.HostDomain = copyFrom.HostDomain;
		}

		/// <summary>Empties the credentials an entry took from a credential entry.</summary>
		public static void RemoveCredentials(Connection connection, string credentialConnectionId, CredentialRepositoryDestination destination)
		{
			SetCredentials(connection, destination, new ConnectionOpenResult { UserName = string.Empty, Password = string.Empty, Domain = string.Empty });
		}

		/// <summary>True when the credential entry exists in the data source.</summary>
		public static bool CheckRepository(string credentialConnectionId, bool addToAuthorized)
		{
			return ConnectionHelper.FindConnectionById(credentialConnectionId) != null;
		}

		/// <summary>The credential type of a type value and sub type; null when there is none.</summary>
		public static CredentialTypeInfo GetResolver(CredentialResolverConnectionType credentialType, string subType)
		{
			foreach (CredentialTypeInfo info in descriptors)
			{
				if (info.TypeValue == credentialType && string.Equals(info.SubType, subType ?? string.Empty, StringComparison.OrdinalIgnoreCase))
				{
					return info;
				}
			}
			return null;
		}

		private static void SetCredentials(Connection connection, CredentialRepositoryDestination destination, ConnectionOpenResult credentials)
		{
			string userName = credentials.UserName;
			string password = credentials.Password;
			string domain = credentials.Domain;
			switch (destination)
			{
				case CredentialRepositoryDestination.Vpn:
					connection.VPN.UserName = userName;
					connection.VPN.Password = password;
					connection.VPN.Domain = domain;
					break;
				case CredentialRepositoryDestination.Gateway:
					connection.RDP.GatewayUserName = userName;
					connection.RDP.GatewayPassword = password;
					connection.RDP.GatewayDomain = domain;
					break;
				case CredentialRepositoryDestination.DataEntry:
					connection.DataEntry.UserName = userName;
					connection.DataEntry.Password = password;
					connection.DataEntry.Domain = domain;
					break;
				case CredentialRepositoryDestination.PuttyProxy:
					connection.Putty.ProxyUserName = userName;
					connection.Putty.ProxyPassword = password;
					break;
				default:
					connection.HostUserName = userName;
					connection.HostPassword = password;
					connection.HostDomain = domain;
					break;
			}
		}

		#endregion
	}
}
