/*
 * Implements IDataSourceProperties and INamed without state of its own: each property and method
 * forwards straight to one AppPaths member, or for ShortName to a string table entry, so every
 * value is read afresh on each call.
 */
namespace App.Connections
{
	using Daldevel.RemoteDesktopManager.Data;

	public class DataSourceAdapter : IDataSourceProperties, INamed
	{
		public DataSourceAdapter()
		{
		}

		public string Name
		{
			get
			{
				return AppPaths.LibraryRoot;
			}
		}

		public string Caption
		{
			get
			{
				return AppPaths.BinaryRelativePath;
			}
		}

		public string ProviderName
		{
			get
			{
				return AppPaths.ExecutableDataFolder;
			}
		}

		public string ServerName
		{
			get
			{
				return AppPaths.UserDocumentsSubfolder;
			}
		}

		public string DatabaseName
		{
			get
			{
				return AppPaths.BaseFolder;
			}
		}

		public string ShortName
		{
			get
			{
				return StringTable.ReadString(68873);
			}
		}

		public string Summary
		{
			get
			{
				return AppPaths.DocumentsFolderPath;
			}
		}

		public string TranslateKey(string key)
		{
			return AppPaths.RemoveExtension(key);
		}

		public string NormalizeValue(string value)
		{
			return AppPaths.ComputeFileMd5(value);
		}

		public string ResolveAlias(string name)
		{
			return AppPaths.GetFullPathSafe(name);
		}

		/// <summary>
		/// Passes null as the second argument of AppPaths.GetEntityFilePath on every call.
		/// </summary>
		public string BuildValue(DataSource2 dataSource)
		{
			return AppPaths.GetEntityFilePath(dataSource, null);
		}

		public string ReadSetting(string name)
		{
			return AppPaths.SanitizeFileName(name);
		}

		/// <summary>
		/// The only member with a side effect; nothing here catches failures from
		/// AppPaths.WriteFileText, so they reach the caller.
		/// </summary>
		public void WriteSetting(string name, string value)
		{
			AppPaths.WriteFileText(name, value);
		}
	}
}
