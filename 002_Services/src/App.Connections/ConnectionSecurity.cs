namespace App.Connections
{
	/// <summary>
	/// Settings of the security provider chosen for a data source: the configuration stored in the
	/// data source settings, and what must be kept locally once it is applied.
	/// </summary>
	public class ConnectionSecurity
	{
		public ConnectionSecurity(DataSourceNode dataSource, bool hasChanges, string configuration)
		{
			DataSource = dataSource;
			HasChanges = hasChanges;
			Configuration = configuration ?? string.Empty;
		}

		public DataSourceNode DataSource { get; private set; }

		/// <summary>
		/// Configuration of the provider (XML), saved as the SecurityProviderSettings of the data source.
		/// </summary>
		public string Configuration { get; private set; }

		/// <summary>
		/// True while something of these settings still has to be kept locally.
		/// </summary>
		public bool HasChanges { get; private set; }

		/// <summary>
		/// Keeps locally what the provider needs (for instance a passphrase); the base keeps nothing.
		/// </summary>
		public virtual void Persist()
		{
			HasChanges = false;
		}
	}
}
