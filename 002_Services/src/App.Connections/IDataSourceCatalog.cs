using System;

namespace App.Connections
{
	/// <summary>
	/// The catalogue of the configured data sources (DataSourceProxy).
	/// </summary>
	public interface IDataSourceCatalog
	{
		DataSource2 GetDataSourceById(Guid id);

		DataSource2 GetDataSourceByName(string name);

		DataSource2 CreatePersonalDataSource();

		void ReloadSources();

		void SaveSources();
	}
}
