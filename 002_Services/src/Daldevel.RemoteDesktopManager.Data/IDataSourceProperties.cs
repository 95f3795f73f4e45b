using App.Connections;

namespace Daldevel.RemoteDesktopManager.Data
{
	/// <summary>
	/// Names and values that describe where a data source keeps its data (DataSourceAdapter).
	/// </summary>
	public interface IDataSourceProperties
	{
		string Caption { get; }

		string ProviderName { get; }

		string ServerName { get; }

		string DatabaseName { get; }

		string BuildValue(DataSource2 dataSource);

		string ReadSetting(string name);

		void WriteSetting(string name, string value);
	}
}
