/*
 * Translates between the provider and data-source enums used by connections and the display names
 * of the Microsoft.Data.ConnectionUI providers and data sources, and reads or edits single
 * keywords inside connection strings. GetFirstValue, FindExistingKey and SetValue parse with
 * OdbcConnectionStringBuilder, and a parse error gives an empty string rather than an exception.
 * BuildConnectionString chains FindExistingKey, GetDefaultKeyword and SetValue: a key already
 * present is reused, otherwise the first candidate key is turned into a provider-specific keyword.
 * The only shared state is the cached result of IsConnectionUiAvailable.
 */
namespace App.Connections
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Data.Odbc;
	using Microsoft.Data.ConnectionUI;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.Utils;

	public static class ConnectionStringHelper
	{
		/// <summary>
		/// Null until IsConnectionUiAvailable first runs; after that it holds the result, and later
		/// calls reuse it instead of probing the assembly again.
		/// </summary>
		private static bool? isConnectionUiAvailable;

		/// <summary>
		/// Display names offered for provider selection, rebuilt on each access; each entry maps
		/// back to an enum value through GetProviderType.
		/// </summary>
		public static string[] ProviderDisplayNames
		{
			get
			{
				if (string.IsNullOrEmpty(EmptyProviderName))
				{
					// EmptyProviderName is string.Empty, so this four-entry list of library
					// providers is what callers receive.
					return new string[] { Microsoft.Data.ConnectionUI.DataProvider.SqlDataProvider.DisplayName, Microsoft.Data.ConnectionUI.DataProvider.OracleDataProvider.DisplayName, Microsoft.Data.ConnectionUI.DataProvider.OleDBDataProvider.DisplayName, Microsoft.Data.ConnectionUI.DataProvider.OdbcDataProvider.DisplayName };
				}
				else
				{
					return new string[] { Microsoft.Data.ConnectionUI.DataProvider.SqlDataProvider.DisplayName, Microsoft.Data.ConnectionUI.DataProvider.OracleDataProvider.DisplayName, Microsoft.Data.ConnectionUI.DataProvider.OleDBDataProvider.DisplayName, Microsoft.Data.ConnectionUI.DataProvider.OdbcDataProvider.DisplayName, EmptyProviderName };
				}
			}
		}

		/// <summary>
		/// Display names offered for data-source selection; each entry maps back to an enum value
		/// through GetDataSourceType.
		/// </summary>
		public static string[] DataSourceDisplayNames
		{
			get
			{
				if (string.IsNullOrEmpty(EmptyProviderName))
				{
					return new string[] { Microsoft.Data.ConnectionUI.DataSource.SqlDataSource.DisplayName, Microsoft.Data.ConnectionUI.DataSource.SqlFileDataSource.DisplayName, Microsoft.Data.ConnectionUI.DataSource.OracleDataSource.DisplayName, Microsoft.Data.ConnectionUI.DataSource.AccessDataSource.DisplayName, Microsoft.Data.ConnectionUI.DataSource.OdbcDataSource.DisplayName };
				}
				else
				{
					return new string[] { Microsoft.Data.ConnectionUI.DataSource.SqlDataSource.DisplayName, Microsoft.Data.ConnectionUI.DataSource.SqlFileDataSource.DisplayName, Microsoft.Data.ConnectionUI.DataSource.OracleDataSource.DisplayName, Microsoft.Data.ConnectionUI.DataSource.AccessDataSource.DisplayName, Microsoft.Data.ConnectionUI.DataSource.OdbcDataSource.DisplayName, NoDataSourceName };
				}
			}
		}

		/// <summary>
		/// Candidate provider keywords, rebuilt on each access; GetDefaultKeyword checks only index
		/// 0, and the entries at indexes 2 and 3 are the same strings GetProviderKeyword returns.
		/// </summary>
		public static string[] ProviderKeywords
		{
			get
			{
				return new string[] { StringTable.ReadString(56832), StringTable.ReadString(68642), StringTable.ReadString(68659), StringTable.ReadString(68682), StringTable.ReadString(68695), StringTable.ReadString(68706), StringTable.ReadString(68719), StringTable.ReadString(68740) };
			}
		}

		/// <summary>
		/// Reports whether the assembly named by the string table entry loads by partial name; a
		/// null from LoadWithPartialName and any thrown exception both count as unavailable, and
		/// either outcome is cached in isConnectionUiAvailable.
		/// </summary>
		public static bool IsConnectionUiAvailable
		{
			get
			{
				bool? flag = isConnectionUiAvailable;
				if (!flag.HasValue)
				{
					try
					{
						System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadWithPartialName(StringTable.ReadString(68749));
						isConnectionUiAvailable = new bool?(assembly != null);
					}
					catch
					{
						isConnectionUiAvailable = new bool?(false);
					}
				}
				// The field has been set by this point, so GetValueOrDefault only unwraps it.
				return isConnectionUiAvailable.GetValueOrDefault();
			}
		}

		/// <summary>
		/// GetAlternateKeyword returns index 0 for SqlClient, Oracle, MsSqlCustom and unlisted
		/// providers and index 1 for Odbc and Custom; GetDefaultKeyword treats only index 0 as the
		/// trigger.
		/// </summary>
		public static string[] AlternateKeywords
		{
			get
			{
				return new string[] { StringTable.ReadString(68796), StringTable.ReadString(68813) };
			}
		}

		/// <summary>
		/// Name used for MsSqlCustom; being empty, it equals what GetProviderDisplayName returns
		/// for unlisted values, so those also come back from GetProviderType as MsSqlCustom.
		/// </summary>
		public static string EmptyProviderName
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Name used for the Custom data source; an empty display name therefore resolves to Custom
		/// in GetDataSourceType.
		/// </summary>
		public static string NoDataSourceName
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Server keyword candidates; GetDefaultKeyword reacts only to index 0 and swaps it for the
		/// provider's own server keyword.
		/// </summary>
		public static string[] ServerKeyNames
		{
			get
			{
				return new string[] { StringTable.ReadString(68820), StringTable.ReadString(68835), StringTable.ReadString(68844) };
			}
		}

		/// <summary>
		/// Inverse of GetProviderType for the five named values: Odbc gives the OLE DB provider
		/// name, which GetProviderType maps back to Odbc, and Custom gives the ODBC name, which
		/// maps back to Custom.
		/// </summary>
		public static string GetProviderDisplayName(Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType providerType)
		{
			switch (providerType)
			{
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.SqlClient:
				{
					return Microsoft.Data.ConnectionUI.DataProvider.SqlDataProvider.DisplayName;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Oracle:
				{
					return Microsoft.Data.ConnectionUI.DataProvider.OracleDataProvider.DisplayName;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Odbc:
				{
					return Microsoft.Data.ConnectionUI.DataProvider.OleDBDataProvider.DisplayName;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Custom:
				{
					return Microsoft.Data.ConnectionUI.DataProvider.OdbcDataProvider.DisplayName;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.MsSqlCustom:
				{
					return EmptyProviderName;
				}
				default:
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Comparison uses ==, so it is ordinal and case-sensitive; the ODBC and empty names are
		/// tested first, and a null or unrecognized name falls through to SqlClient.
		/// </summary>
		public static Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType GetProviderType(string displayName)
		{
			if (Microsoft.Data.ConnectionUI.DataProvider.OdbcDataProvider.DisplayName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Custom;
			}
			if (EmptyProviderName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.MsSqlCustom;
			}
			if (Microsoft.Data.ConnectionUI.DataProvider.SqlDataProvider.DisplayName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.SqlClient;
			}
			if (Microsoft.Data.ConnectionUI.DataProvider.OracleDataProvider.DisplayName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Oracle;
			}
			if (Microsoft.Data.ConnectionUI.DataProvider.OleDBDataProvider.DisplayName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Odbc;
			}
			return Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.SqlClient;
		}

		/// <summary>
		/// Collects the display names of the providers offered by the library data source chosen
		/// for dataSourceType.
		/// </summary>
		public static string[] GetDataSourceProviderNames(Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType dataSourceType)
		{
			ConnectionStringHelper.ProviderNameCollector collector;
			collector = new ConnectionStringHelper.ProviderNameCollector();
			// GetDataSource returns null for Custom and unlisted values, and dataSource.Providers
			// then throws NullReferenceException, so callers must pass one of the five concrete
			// types.
			Microsoft.Data.ConnectionUI.DataSource dataSource = GetDataSource(dataSourceType);
			// The list must exist before the callback runs, because AddProviderName appends to it
			// without a null check.
			collector.providerNames = new List<string>();
			IEnumerable<Microsoft.Data.ConnectionUI.DataProvider> providers = Daldevel.Utils.ExtensionUtils.ForEach<Microsoft.Data.ConnectionUI.DataProvider>(dataSource.Providers, new System.Action<Microsoft.Data.ConnectionUI.DataProvider>(collector.AddProviderName));
			// The sequence ForEach returns is not read; the result comes from the list the
			// callback filled.
			return collector.providerNames.ToArray();
		}

		/// <summary>
		/// Inverse of GetDataSourceType for the six named values; unlisted values give
		/// string.Empty, which GetDataSourceType turns into Custom.
		/// </summary>
		public static string GetDataSourceDisplayName(Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType dataSourceType)
		{
			switch (dataSourceType)
			{
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.TrustedSql:
				{
					return Microsoft.Data.ConnectionUI.DataSource.SqlDataSource.DisplayName;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.SqlFile:
				{
					return Microsoft.Data.ConnectionUI.DataSource.SqlFileDataSource.DisplayName;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.OracleDatabase:
				{
					return Microsoft.Data.ConnectionUI.DataSource.OracleDataSource.DisplayName;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.AccessDatabase:
				{
					return Microsoft.Data.ConnectionUI.DataSource.AccessDataSource.DisplayName;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.Odbc:
				{
					return Microsoft.Data.ConnectionUI.DataSource.OdbcDataSource.DisplayName;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.Custom:
				{
					return NoDataSourceName;
				}
				default:
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// An empty name matches NoDataSourceName and gives Custom; a null or unknown name falls
		/// back to TrustedSql.
		/// </summary>
		public static Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType GetDataSourceType(string displayName)
		{
			if (Microsoft.Data.ConnectionUI.DataSource.AccessDataSource.DisplayName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.AccessDatabase;
			}
			if (Microsoft.Data.ConnectionUI.DataSource.OdbcDataSource.DisplayName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.Odbc;
			}
			if (Microsoft.Data.ConnectionUI.DataSource.OracleDataSource.DisplayName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.OracleDatabase;
			}
			if (Microsoft.Data.ConnectionUI.DataSource.SqlDataSource.DisplayName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.TrustedSql;
			}
			if (Microsoft.Data.ConnectionUI.DataSource.SqlFileDataSource.DisplayName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.SqlFile;
			}
			if (NoDataSourceName == displayName)
			{
				return Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.Custom;
			}
			return Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.TrustedSql;
		}

		/// <summary>
		/// Returns the value of the first entry of keys that the parsed string contains, in the
		/// order keys lists them; for "a=1;b=2" with keys ["b","a"] the result is "2". Lookup
		/// ignores case as DbConnectionStringBuilder does, and empty input, no match or a parse
		/// error gives string.Empty.
		/// </summary>
		public static string GetFirstValue(string connectionString, IEnumerable<string> keys)
		{
			if (string.IsNullOrEmpty(connectionString))
			{
				return string.Empty;
			}
			try
			{
				System.Data.Odbc.OdbcConnectionStringBuilder odbcConnectionStringBuilder = new System.Data.Odbc.OdbcConnectionStringBuilder(connectionString);
				foreach (string s in keys)
				{
					object obj;
					if (odbcConnectionStringBuilder.TryGetValue(s, out obj))
					{
						return obj.ToString();
					}
				}
				return string.Empty;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// True for Database connections and for Credential or Group entries whose subtype is
		/// Database; null and every other type give false.
		/// </summary>
		public static bool IsDataConnection(Daldevel.RemoteDesktopManager.Business.Connection connection)
		{
			if (null == connection)
			{
				return false;
			}
			switch (connection.ConnectionType)
			{
				case Daldevel.RemoteDesktopManager.ConnectionType.Database:
				{
					return true;
				}
				case Daldevel.RemoteDesktopManager.ConnectionType.Credential:
				{
					return connection.Credentials.CredentialType == Daldevel.RemoteDesktopManager.CredentialResolverConnectionType.Database;
				}
				case Daldevel.RemoteDesktopManager.ConnectionType.Group:
				{
					return connection.GroupDetails.GroupType == Daldevel.RemoteDesktopManager.GroupConnectionType.Database;
				}
				default:
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Sets or removes one setting: a key from keys already in the string is reused, otherwise
		/// keys[0] becomes the provider's keyword through GetDefaultKeyword, so keys must be
		/// non-empty then. Example: an empty string, value "x", keys led by ServerKeyNames[0] and
		/// SqlClient give a one-setting string under the SqlClient server keyword.
		/// </summary>
		public static string BuildConnectionString(string connectionString, string[] keys, string value, Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType providerType)
		{
			// Only an empty string with an empty value returns early; an empty string with a value
			// builds a new string, and an existing string with an empty value has the key removed.
			if (string.IsNullOrEmpty(connectionString))
			{
				if (string.IsNullOrEmpty(value))
				{
					return string.Empty;
				}
			}
			string str = FindExistingKey(connectionString, keys);
			if (string.IsNullOrEmpty(str))
			{
				str = GetDefaultKeyword(providerType, keys[0]);
			}
			// No keyword could be chosen, for instance MsSqlCustom with the server key; the caller
			// then receives string.Empty rather than its original connection string.
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}
			return SetValue(connectionString, str, value);
		}

		/// <summary>
		/// Returns null for Custom and any unlisted value; GetDataSourceProviderNames dereferences
		/// the result.
		/// </summary>
		private static Microsoft.Data.ConnectionUI.DataSource GetDataSource(Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType dataSourceType)
		{
			switch (dataSourceType)
			{
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.TrustedSql:
				{
					return Microsoft.Data.ConnectionUI.DataSource.SqlDataSource;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.SqlFile:
				{
					return Microsoft.Data.ConnectionUI.DataSource.SqlFileDataSource;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.OracleDatabase:
				{
					return Microsoft.Data.ConnectionUI.DataSource.OracleDataSource;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.AccessDatabase:
				{
					return Microsoft.Data.ConnectionUI.DataSource.AccessDataSource;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType.Odbc:
				{
					return Microsoft.Data.ConnectionUI.DataSource.OdbcDataSource;
				}
				default:
				{
					return null;
				}
			}
		}

		/// <summary>
		/// SqlClient, Oracle, MsSqlCustom and unlisted values share ProviderKeywords[2]; Odbc and
		/// Custom use ProviderKeywords[3].
		/// </summary>
		private static string GetProviderKeyword(Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType providerType)
		{
			switch (providerType)
			{
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.SqlClient:
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Oracle:
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.MsSqlCustom:
				{
					return StringTable.ReadString(68659);
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Odbc:
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Custom:
				{
					return StringTable.ReadString(68682);
				}
				default:
				{
					return StringTable.ReadString(68659);
				}
			}
		}

		/// <summary>
		/// Swaps a generic first key for the provider-specific one by comparing it with index 0 of
		/// ProviderKeywords, ServerKeyNames and AlternateKeywords; comparisons are ordinal and
		/// case-sensitive, so any other key gives string.Empty.
		/// </summary>
		private static string GetDefaultKeyword(Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType providerType, string key)
		{
			if (key == ProviderKeywords[0])
			{
				return GetProviderKeyword(providerType);
			}
			if (key == ServerKeyNames[0])
			{
				return GetServerKeyName(providerType);
			}
			if (key == AlternateKeywords[0])
			{
				return GetAlternateKeyword(providerType);
			}
			return string.Empty;
		}

		private static string GetAlternateKeyword(Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType providerType)
		{
			switch (providerType)
			{
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.SqlClient:
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Oracle:
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.MsSqlCustom:
				{
					return StringTable.ReadString(68796);
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Odbc:
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Custom:
				{
					return StringTable.ReadString(68813);
				}
				default:
				{
					return StringTable.ReadString(68796);
				}
			}
		}

		/// <summary>
		/// MsSqlCustom gets string.Empty, which makes BuildConnectionString return string.Empty
		/// when the server key has to be defaulted.
		/// </summary>
		private static string GetServerKeyName(Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType providerType)
		{
			switch (providerType)
			{
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.SqlClient:
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Oracle:
				{
					return StringTable.ReadString(68851);
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.MsSqlCustom:
				{
					return string.Empty;
				}
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Odbc:
				case Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType.Custom:
				{
					return StringTable.ReadString(68866);
				}
				default:
				{
					return StringTable.ReadString(68851);
				}
			}
		}

		/// <summary>
		/// Returns the first entry of keys that the parsed string already contains, spelled as in
		/// keys; empty input, no match or a parse error gives string.Empty, which sends
		/// BuildConnectionString to GetDefaultKeyword.
		/// </summary>
		private static string FindExistingKey(string connectionString, IEnumerable<string> keys)
		{
			if (string.IsNullOrEmpty(connectionString))
			{
				return string.Empty;
			}
			try
			{
				System.Data.Odbc.OdbcConnectionStringBuilder odbcConnectionStringBuilder = new System.Data.Odbc.OdbcConnectionStringBuilder(connectionString);
				foreach (string s in keys)
				{
					if (odbcConnectionStringBuilder.ContainsKey(s))
					{
						return s;
					}
				}
				return string.Empty;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Rewrites one setting through OdbcConnectionStringBuilder, so the result is the builder's
		/// serialization of the whole string rather than an in-place edit; a parse error returns
		/// string.Empty.
		/// </summary>
		private static string SetValue(string connectionString, string key, string value)
		{
			if (string.IsNullOrEmpty(connectionString))
			{
				connectionString = string.Empty;
			}
			try
			{
				System.Data.Odbc.OdbcConnectionStringBuilder odbcConnectionStringBuilder = new System.Data.Odbc.OdbcConnectionStringBuilder(connectionString);
				// The existing entry is removed first so the new value replaces it; with an empty
				// value the key stays removed.
				if (odbcConnectionStringBuilder.ContainsKey(key))
				{
					bool flag = odbcConnectionStringBuilder.Remove(key);
					if (!string.IsNullOrEmpty(value))
					{
						odbcConnectionStringBuilder.Add(key, value);
					}
					return odbcConnectionStringBuilder.ConnectionString;
				}
				// An absent key with an empty value leaves the settings unchanged, though the
				// string is still reserialized by the builder.
				if (!string.IsNullOrEmpty(value))
				{
					odbcConnectionStringBuilder.Add(key, value);
				}
				return odbcConnectionStringBuilder.ConnectionString;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Holds the list that GetDataSourceProviderNames fills through the AddProviderName
		/// delegate; the field starts null and the caller assigns it.
		/// </summary>
		private sealed class ProviderNameCollector
		{
			internal List<string> providerNames;

			public ProviderNameCollector()
			{
			}

			/// <summary>
			/// Appends one provider's display name; it throws if providerNames has not been
			/// assigned first.
			/// </summary>
			internal void AddProviderName(Microsoft.Data.ConnectionUI.DataProvider provider)
			{
				providerNames.Add(provider.DisplayName);
			}
		}
	}
}
