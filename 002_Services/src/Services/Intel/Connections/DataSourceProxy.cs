/*
 * Exposes the data sources held by AppSettings through the IDataSourceCatalog and INamed members.
 * Most members forward straight to AppSettings, so reads and writes such as IsRefreshDisabled act
 * on that shared object and nothing is kept here. ProviderName instead reads the string table, and
 * CreatePersonalDataSource builds a new object.
 */
using System;

namespace App.Connections
{
	public class DataSourceProxy : IDataSourceCatalog, INamed
	{
		public DataSourceProxy()
		{
		}
		
		public string DisplayName
		{
			get
			{
				return AppSettings.DisplayName;
			}
		}
		
		public DataSource2 Root
		{
			get
			{
				return AppSettings.Root;
			}
		}
		
		public string Key
		{
			get
			{
				return AppSettings.Key;
			}
		}
		
		public Daldevel.RemoteDesktopManager.Business.DataSourceSettings Settings
		{
			get
			{
				return AppSettings.Settings;
			}
		}
		
		public bool IsRefreshDisabled
		{
			get
			{
				return AppSettings.DisableRefresh;
			}
			set
			{
				AppSettings.DisableRefresh = value;
			}
		}
		
		public bool IsEnabled
		{
			get
			{
				return AppSettings.IsEnabled;
			}
		}
		
		/// <summary>
		/// Read from the string table on each get rather than taken from AppSettings.
		/// </summary>
		public string ProviderName
		{
			get
			{
				return StringTable.ReadString(554414);
			}
		}
		
		public Daldevel.RemoteDesktopManager.Business.DataSourceUserSettings UserSettings
		{
			get
			{
				return AppSettings.UserSettings;
			}
		}
		
		public bool Accepts(DataSource2 dataSource)
		{
			return AppSettings.Accepts(dataSource);
		}
		
		/// <summary>
		/// Builds a new CachedXmlConnectionDataSource instead of asking AppSettings. Its ID is the
		/// root configuration's PersonalDataSourceID, so repeated calls return distinct objects
		/// that share that ID.
		/// </summary>
		public DataSource2 CreatePersonalDataSource()
		{
			return new CachedXmlConnectionDataSource()
			{
				ID = AppServices.Configuration.Root.PersonalDataSourceID
			};
		}
		
		public DataSource2 GetDataSourceById(System.Guid id)
		{
			return AppSettings.GetDataSourceById(id);
		}
		
		public DataSource2 GetDataSourceByName(string name)
		{
			return AppSettings.GetDataSourceByName(name);
		}
		
		public void ReloadSources()
		{
			AppSettings.ReloadSources();
		}
		
		public void SaveSources()
		{
			AppSettings.SaveSources();
		}
	}
}
