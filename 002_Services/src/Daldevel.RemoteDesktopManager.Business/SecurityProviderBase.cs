using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the security providers. By default entries are stored as plain XML and nothing is needed
	/// to read them; the providers that encrypt override the steps they need.
	/// </summary>
	public abstract class SecurityProviderBase : IConnectionSerializer
	{
		#region Provider description

		public virtual string DisplayName
		{
			get { return GetType().Name; }
		}

		public virtual string HelpText
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// The provider needs a passphrase shared by the users of the data source.
		/// </summary>
		public virtual bool RequiresPassphrase
		{
			get { return false; }
		}

		/// <summary>
		/// The provider reads its key from the key store (keychain) of this machine.
		/// </summary>
		public virtual bool SupportsKeyStore
		{
			get { return false; }
		}

		string IConnectionSerializer.ProviderName
		{
			get { return DisplayName; }
		}

		string IConnectionSerializer.SecurityProviderName
		{
			get { return DisplayName; }
		}

		#endregion

		#region Configuration

		/// <summary>
		/// Settings of a data source switching to this provider.
		/// </summary>
		public virtual ConnectionSecurity LoadConfiguration(DataSourceNode dataSource)
		{
			return ResolveCredentials(dataSource);
		}

		/// <summary>
		/// Settings of a data source switching to this provider; the base needs no configuration.
		/// </summary>
		public virtual ConnectionSecurity ResolveCredentials(DataSourceNode dataSource)
		{
			return new ConnectionSecurity(dataSource, false, string.Empty);
		}

		/// <summary>
		/// Checks the passphrase against the configuration; true when the provider uses none.
		/// </summary>
		public virtual bool ValidatePassphrase(DataSourceNode dataSource, string configuration)
		{
			return true;
		}

		/// <summary>
		/// Loads the key protected by the certificate of the configuration; true when the provider uses none.
		/// </summary>
		public virtual bool LoadCertificate(DataSourceNode dataSource, string configurationXml)
		{
			return true;
		}

		public virtual bool HasStoredPassphrase(DataSourceNode dataSource, ConnectionSecurity security)
		{
			return IsAvailable(dataSource, security);
		}

		public virtual bool IsAvailable(DataSourceNode dataSource, ConnectionSecurity security)
		{
			return true;
		}

		#endregion

		#region Encryption

		public virtual string EncryptValue(DataSourceNode dataSource, Connection connection)
		{
			return EncryptForConnection(dataSource, connection);
		}

		public virtual string EncryptForConnection(DataSourceNode dataSource, Connection connection)
		{
			return Serializer.Serialize(connection);
		}

		public virtual string DecryptValue(DataSourceNode dataSource, Guid id, string value)
		{
			return value;
		}

		/// <summary>
		/// True when a stored value is not encrypted (plain XML).
		/// </summary>
		protected bool IsPlainText(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return true;
			}

			return value.TrimStart().StartsWith("<", StringComparison.Ordinal);
		}

		#endregion

		#region IConnectionSerializer

		public IConnectionSerializer CreateInstance()
		{
			return (IConnectionSerializer)Activator.CreateInstance(GetType());
		}

		public bool Initialize(DataSourceNode dataSource, string settings)
		{
			if (RequiresPassphrase && !ValidatePassphrase(dataSource, settings))
			{
				return false;
			}

			if (SupportsKeyStore && !LoadCertificate(dataSource, settings))
			{
				return false;
			}

			return true;
		}

		public string Serialize(DataSourceNode dataSource, Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			return EncryptValue(dataSource, connection);
		}

		public string SerializeConnection(DataSourceNode dataSource, Connection connection)
		{
			return Serialize(dataSource, connection);
		}

		public string Decrypt(DataSourceNode dataSource, Guid id, string value)
		{
			return DecryptValue(dataSource, id, value);
		}

		public bool ApplySecurity(DataSourceNode dataSource, ConnectionSecurity security)
		{
			if (security == null)
			{
				return false;
			}

			security.Persist();
			return Initialize(dataSource, security.Configuration);
		}

		public bool IsRegistered(DataSourceNode dataSource, ConnectionSecurity security)
		{
			return HasStoredPassphrase(dataSource, security);
		}

		#endregion
	}
}
