using System;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// A security provider of a data source: it turns entries into the (possibly encrypted) data
	/// stored by the data source, and back.
	/// </summary>
	public interface IConnectionSerializer
	{
		/// <summary>
		/// Name shown to the user and stored in the data source settings.
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// Name saved as the SecurityProviderName of the data source settings.
		/// </summary>
		string ProviderName { get; }

		/// <summary>
		/// Same as <see cref="ProviderName"/>.
		/// </summary>
		string SecurityProviderName { get; }

		/// <summary>
		/// A new provider of the same kind.
		/// </summary>
		IConnectionSerializer CreateInstance();

		/// <summary>
		/// Prepares the provider with the settings stored in the data source.
		/// </summary>
		bool Initialize(DataSourceNode dataSource, string settings);

		/// <summary>
		/// The data to store for an entry.
		/// </summary>
		string Serialize(DataSourceNode dataSource, Connection connection);

		/// <summary>
		/// Same as <see cref="Serialize"/>.
		/// </summary>
		string SerializeConnection(DataSourceNode dataSource, Connection connection);

		/// <summary>
		/// Decrypts a value stored for the item with the given id.
		/// </summary>
		string Decrypt(DataSourceNode dataSource, Guid id, string value);

		/// <summary>
		/// Keeps the new settings locally and initializes the provider with them.
		/// </summary>
		bool ApplySecurity(DataSourceNode dataSource, ConnectionSecurity security);

		/// <summary>
		/// True when what the provider needs (passphrase, certificate...) is available on this machine.
		/// </summary>
		bool IsRegistered(DataSourceNode dataSource, ConnectionSecurity security);
	}
}
