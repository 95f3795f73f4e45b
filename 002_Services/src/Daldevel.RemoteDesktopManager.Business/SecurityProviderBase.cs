using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SecurityProviderBase
	{
		public virtual ConnectionSecurity LoadConfiguration(DataSourceNode dataSource)
		{
			return default(ConnectionSecurity);
		}

		public virtual string DecryptValue(DataSourceNode dataSource, Guid id, string value)
		{
			return default(string);
		}

		public virtual string EncryptValue(DataSourceNode dataSource, Connection connection)
		{
			return default(string);
		}

		public virtual bool ValidatePassphrase(DataSourceNode dataSource, string configuration)
		{
			return default(bool);
		}

		public virtual bool HasStoredPassphrase(DataSourceNode dataSource, ConnectionSecurity security)
		{
			return default(bool);
		}

		public virtual string HelpText { get; set; }

		public virtual string DisplayName { get; set; }

		public virtual bool RequiresPassphrase { get; set; }

		public virtual ConnectionSecurity ResolveCredentials(DataSourceNode dataSource)
		{
			return default(ConnectionSecurity);
		}

		public virtual string DecryptValue(DataSourceNode dataSource, System.Guid propertyId, string value)
		{
			return default(string);
		}

		public virtual string EncryptForConnection(DataSourceNode dataSource, Daldevel.RemoteDesktopManager.Business.Connection connection)
		{
			return default(string);
		}

		public virtual bool LoadCertificate(DataSourceNode dataSource, string configurationXml)
		{
			return default(bool);
		}

		public virtual bool IsAvailable(DataSourceNode dataSource, ConnectionSecurity security)
		{
			return default(bool);
		}

		public virtual bool SupportsKeyStore { get; set; }
	}
}
