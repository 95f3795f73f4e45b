using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace App.Connections
{
	/// <summary>
	/// The program's settings and their files (named by AppPaths): the application settings
	/// (ActionQueueSettings, AppPaths.SettingsFilePath), the settings of this machine (LocalSettings,
	/// AppPaths.LocalSettingsPath), the user's lists (UserSettings, AppPaths.ApplicationSettingsPath) and the
	/// settings shared by every instance (GlobalSettings, AppPaths.RoamingSettingsPath). A missing file gives
	/// the default settings.
	/// </summary>
	public static class AppConfig
	{
		#region Fields

		private static readonly object syncRoot = new object();
		private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();
		private static readonly UpdateTracker updateTracker = new UpdateTracker(() => SaveSettings(true));

		private static ApplicationSettings settings;
		private static LocalSettings localSettings;
		private static UserSettings userSettings;
		private static GlobalSettings globalSettings;
		private static readonly List<string> loadErrors = new List<string>();

		#endregion

		#region Properties

		/// <summary>
		/// The application settings.
		/// </summary>
		public static ApplicationSettings ActionQueueSettings
		{
			get
			{
				lock (syncRoot)
				{
					if (settings == null)
					{
						settings = Load<ApplicationSettings>(SettingsPath, true);
						settings.Normalize();
						ReportLoadErrors();
					}

					return settings;
				}
			}
		}

		public static LocalSettings LocalSettings
		{
			get
			{
				lock (syncRoot)
				{
					if (localSettings == null)
					{
						localSettings = Load<LocalSettings>(LocalSettingsFile, true);
						localSettings.Normalize();
						ReportLoadErrors();
					}

					return localSettings;
				}
			}
		}

		public static UserSettings UserSettings
		{
			get
			{
				lock (syncRoot)
				{
					if (userSettings == null)
					{
						userSettings = Load<UserSettings>(UserSettingsFile, true);
						userSettings.Normalize();
						ReportLoadErrors();
					}

					return userSettings;
				}
			}
		}

		public static GlobalSettings GlobalSettings
		{
			get
			{
				lock (syncRoot)
				{
					if (globalSettings == null)
					{
						globalSettings = Load<GlobalSettings>(GlobalSettingsFile, true);
						globalSettings.Normalize();
						ReportLoadErrors();
					}

					return globalSettings;
				}
			}
		}

		/// <summary>
		/// Groups changes: the settings are saved once, when the outermost update ends.
		/// </summary>
		public static UpdateTracker UpdateTracker
		{
			get { return updateTracker; }
		}

		/// <summary>
		/// Set when the program must stop before it starts its work.
		/// </summary>
		public static bool ExitRequested { get; set; }

		private static string SettingsPath
		{
			get { return AppPaths.SettingsFilePath; }
		}

		private static string LocalSettingsFile
		{
			get { return DistinctPath(AppPaths.LocalSettingsPath, ".local"); }
		}

		private static string UserSettingsFile
		{
			get { return DistinctPath(AppPaths.ApplicationSettingsPath, ".user"); }
		}

		private static string GlobalSettingsFile
		{
			get { return DistinctPath(AppPaths.RoamingSettingsPath, ".global"); }
		}

		#endregion

		#region Loading

		/// <summary>
		/// Reads every settings file again.
		/// </summary>
		public static void LoadSettings()
		{
			lock (syncRoot)
			{
				settings = Load<ApplicationSettings>(SettingsPath, false);
				settings.Normalize();
				localSettings = Load<LocalSettings>(LocalSettingsFile, false);
				localSettings.Normalize();
				userSettings = Load<UserSettings>(UserSettingsFile, false);
				userSettings.Normalize();
				globalSettings = Load<GlobalSettings>(GlobalSettingsFile, false);
				globalSettings.Normalize();
			}

			ReportLoadErrors();
		}

		/// <summary>
		/// Reads the settings again after another instance changed them.
		/// </summary>
		public static void ReloadSettings()
		{
			LoadSettings();
			ConnectionLogHelper.WriteDebugLog("Settings reloaded from " + SettingsPath, DebugLevel.Debug, false);
		}

		/// <summary>
		/// The start's setup: reads the settings, deletes the files left for deletion, and writes the settings
		/// files that do not exist yet.
		/// </summary>
		public static void RunSetup()
		{
			LoadSettings();

			AppPaths.DeleteFilesAtStartup();

			ApplicationSettings current = ActionQueueSettings;
			if (current.DeleteOnStartUp.Count > 0)
			{
				foreach (string file in current.DeleteOnStartUp.ToArray())
				{
					try
					{
						if (File.Exists(file))
						{
							File.Delete(file);
						}

						current.DeleteOnStartUp.Remove(file);
					}
					catch (Exception ex)
					{
						ConnectionLogHelper.WriteDebugLog("Unable to delete " + file + ": " + ex.Message, DebugLevel.Debug, false);
					}
				}

				SaveSettings(true);
			}

			if (current.DataSourceList.Count == 0)
			{
				// First start: the entries go to a local data source in the application folder.
				SQLiteConnectionDataSource dataSource = new SQLiteConnectionDataSource();
				dataSource.Name = "Local Data Source";
				dataSource.Database = FileUtils.Combine(AppPaths.ApplicationFolder, "Connections.db");
				if (dataSource.CreateDataSource())
				{
					current.DataSourceList.Add(dataSource);
					SaveSettings(true);
				}
			}

			if (!File.Exists(SettingsPath))
			{
				SaveSettings(true);
			}

			if (!File.Exists(LocalSettingsFile))
			{
				SaveLocalSettings(true);
			}

			ConnectionLogHelper.WriteDebugLog("Setup done: settings in " + SettingsPath, DebugLevel.Normal, false);
		}

		#endregion

		#region Saving

		/// <summary>
		/// Saves the application settings (silent: errors are only logged, else they are also shown).
		/// </summary>
		public static bool SaveSettings(bool silent = false)
		{
			if (updateTracker.DeferSave())
			{
				return true;
			}

			ApplicationSettings current = ActionQueueSettings;
			bool saved = Write(SettingsPath, current, silent, true);
			UserSettings user = UserSettings;
			saved &= Write(UserSettingsFile, user, silent, false);
			GlobalSettings global = GlobalSettings;
			saved &= Write(GlobalSettingsFile, global, silent, false);
			return saved;
		}

		/// <summary>
		/// Saves every settings file.
		/// </summary>
		public static bool Save(bool silent = false)
		{
			bool saved = SaveSettings(silent);
			saved &= SaveLocalSettings(silent);
			return saved;
		}

		public static bool SaveLocalSettings(bool silent = false)
		{
			LocalSettings local = LocalSettings;
			return Write(LocalSettingsFile, local, silent, false);
		}

		/// <summary>
		/// Saves the user's lists (quick connect history, recently opened entries).
		/// </summary>
		public static bool PersistUserExtensions(bool silent = false)
		{
			return SaveSettings(silent);
		}

		/// <summary>
		/// Tidies the list of the configured data sources (no empty item, one data source per id) and saves it.
		/// </summary>
		public static void ResetDataSourceLists(bool silent = false)
		{
			ApplicationSettings current = ActionQueueSettings;
			List<DataSource2> list = new List<DataSource2>();
			HashSet<Guid> ids = new HashSet<Guid>();
			foreach (DataSource2 dataSource in current.DataSourceList)
			{
				if (dataSource != null && ids.Add(dataSource.ID))
				{
					list.Add(dataSource);
				}
			}

			current.DataSourceList = list;
			SaveSettings(silent);
		}

		#endregion

		#region Files

		private static T Load<T>(string path, bool quiet) where T : class, new()
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return new T();
			}

			try
			{
				using (XmlReader reader = XmlReader.Create(path))
				{
					T value = GetSerializer(typeof(T)).Deserialize(reader) as T;
					return value ?? new T();
				}
			}
			catch (Exception ex)
			{
				lock (loadErrors)
				{
					loadErrors.Add("Unable to read the settings file " + path + ": " + (ex.InnerException ?? ex).Message);
				}

				return new T();
			}
		}

		/// <summary>
		/// Logs the errors met while reading the settings, once the settings the log needs are in place.
		/// </summary>
		private static void ReportLoadErrors()
		{
			string[] errors;
			lock (loadErrors)
			{
				errors = loadErrors.ToArray();
				loadErrors.Clear();
			}

			if (errors.Length == 0 || settings == null)
			{
				return;
			}

			foreach (string error in errors)
			{
				ConnectionLogHelper.LogError(error);
			}
		}

		private static bool Write(string path, object value, bool silent, bool keepBackup)
		{
			string temporary = path + ".tmp";
			try
			{
				string directory = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(directory))
				{
					Directory.CreateDirectory(directory);
				}

				XmlWriterSettings writerSettings = new XmlWriterSettings();
				writerSettings.Indent = true;
				writerSettings.Encoding = new UTF8Encoding(false);
				using (XmlWriter writer = XmlWriter.Create(temporary, writerSettings))
				{
					GetSerializer(value.GetType()).Serialize(writer, value);
				}

				if (File.Exists(path))
				{
					if (keepBackup)
					{
						File.Copy(path, AppPaths.SettingsBackupPath, true);
					}

					File.Delete(path);
				}

				File.Move(temporary, path);
				return true;
			}
			catch (Exception ex)
			{
				string message = "Unable to save the settings file " + path + ": " + (ex.InnerException ?? ex).Message;
				ConnectionLogHelper.LogError(message);
				if (!silent)
				{
					AppServices.Dialogs.ShowError(message, false);
				}

				try
				{
					if (File.Exists(temporary))
					{
						File.Delete(temporary);
					}
				}
				catch (IOException)
				{
				}

				return false;
			}
		}

		private static XmlSerializer GetSerializer(Type type)
		{
			lock (serializers)
			{
				XmlSerializer serializer;
				if (!serializers.TryGetValue(type, out serializer))
				{
					serializer = new XmlSerializer(type);
					serializers.Add(type, serializer);
				}

				return serializer;
			}
		}

		/// <summary>
		/// The path, or a variant of it when it is the application settings file itself.
		/// </summary>
		private static string DistinctPath(string path, string suffix)
		{
			if (string.Equals(Path.GetFullPath(path), Path.GetFullPath(SettingsPath), StringComparison.Ordinal))
			{
				return Path.ChangeExtension(path, suffix + Path.GetExtension(path));
			}

			return path;
		}

		#endregion
	}
}
