/*
 * Finds where the external applications used by connections are installed, and stores each
 * application's path settings. AllApplications joins the applications of every ApplicationHost
 * item with a built-in default set. FindApplication looks names up in that set for IsInstalled and
 * the installation-path getters. Stored paths live in AppConfig.ActionQueueSettings, either in a
 * property named by the application or in a custom path list keyed by name, and executable
 * overrides sit in a separate list keyed by name. One stored value may hold several paths
 * separated by semicolons.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections {
	
	public static class ApplicationLocator
	{
		public static string ReservedString1;
		public static string ReservedString2;
		public static string ReservedString3;
		public static string ReservedString4;
		public static string ReservedString5;
		public static string ReservedString6;
		public static string ReservedString7;
		public static string ReservedString8;
		public static string ReservedString9;

		/// <summary>
		/// The array is rebuilt on every read. Host items come first and defaults come last, so
		/// FindApplication returns a host application ahead of a default one with the same name.
		/// </summary>
		public static ApplicationInfo2[] AllApplications
		{
			get
			{
				List<ApplicationInfo2> applications = new List<ApplicationInfo2>();

				foreach (ConnectionAccessRight group in ApplicationHost.AllItems)
				{
					foreach (ApplicationInfo2 application in group.Applications)
					{
						applications.Add(application);
					}
				}

				applications.AddRange(GetDefaultApplications());

				return applications.ToArray();
			}
		}

		public static bool HasRequiredFiles(string directory, ApplicationInfo2 application)
		{
			return HasRequiredFiles(directory, application, (string)null);
		}

		public static bool IsInstalled(string name)
		{
			return IsInstalled(name, true);
		}

		/// <summary>
		/// An application that cannot be found counts as not installed. Each stored path is
		/// expanded and checked for the required files. Default paths are tried only for a stored
		/// path that expands to empty, so a non-empty stored path that fails the check never falls
		/// back to the defaults.
		/// </summary>
		public static bool IsInstalled(string name, bool strict)
		{
			ApplicationInfo2 application = FindApplication(name);

			if (application == null)
			{
				return false;
			}

			string[] installationPaths = application.InstallationPaths;

			foreach (string installationPath in installationPaths)
			{
				string path = FileUtils.TrimIllegalPathChars(VariableExpander.ExpandPath(StringUtils.NullToEmpty(installationPath)));

				// If a directory found, check in
				if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
				{
					if (HasRequiredFiles(path, application))
					{
						return true;
					}
				}

				// At last check in default paths
				if (string.IsNullOrEmpty(path))
				{
					if (application.DefaultPaths != null)
					{
						foreach (string defaultPath in application.DefaultPaths)
						{
							string expandedPath = FileUtils.TrimIllegalPathChars(VariableExpander.ExpandPath(defaultPath));

							if (Directory.Exists(expandedPath))
							{
								if (HasRequiredFiles(expandedPath, application))
								{
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}

		public static ApplicationInfo2 FindApplication(string name)
		{
			foreach (ApplicationInfo2 application in AllApplications)
			{
				// The match is an exact, case-sensitive string comparison, and the first match
				// wins.
				if (application.Name == name)
				{
					return application;
				}
			}

			return null;
		}

		public static string GetCustomExecutablePath(string name)
		{
			foreach (CustomInstallationPath installationPath in AppConfig.ActionQueueSettings.ExecutableOverrideArray)
			{
				if (installationPath.Name == name)
				{
					return installationPath.Path;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns null for an unknown application or when uniqueOnly rejects several paths. For
		/// example, "a;b" gives null with uniqueOnly set and "a" without it.
		/// </summary>
		public static string GetInstallationPath(string name, bool expandPaths, bool useDefaultPaths, bool uniqueOnly)
		{
			ApplicationInfo2 application = FindApplication(name);

			if (application == null)
			{
				return null;
			}

			string[] array = GetInstallationPaths(application, expandPaths, useDefaultPaths);

			if (array.Length == 0)
			{
				return string.Empty;
			}

			if (array.Length == 1 || !uniqueOnly)
			{
				return array[0];
			}

			return null;
		}

		public static string[] GetInstallationPaths(string name, bool expandPaths, bool useDefaultPaths)
		{
			ApplicationInfo2 application = FindApplication(name);

			if (application == null)
			{
				return null;
			}

			return GetInstallationPaths(application, expandPaths, useDefaultPaths);
		}

		/// <summary>
		/// Two storage modes apply: with no OptionPropertyName the path comes from the custom list,
		/// and otherwise it comes from the settings property of that name. When nothing is stored,
		/// the first default path that exists after expansion is used. Failing that, the result is
		/// a single empty string rather than an empty array.
		/// </summary>
		public static string[] GetInstallationPaths(ApplicationInfo2 application, bool expandPaths, bool useDefaultPaths)
		{
			if (application == null)
			{
				return null;
			}

			if (application.OptionPropertyName == null)
			{
				// The path is not saved as an option, look into the custom install path list
				foreach (CustomInstallationPath item in AppConfig.ActionQueueSettings.CustomInstallationPathArray)
				{
					// Only the first entry whose name matches is used. Every exit below happens
					// inside this loop for that entry.
					if (item.Name != application.Name)
					{
						continue;
					}

					if (string.IsNullOrEmpty(item.Path))
					{
						if (useDefaultPaths)
						{
							if (application.DefaultPaths != null)
							{
								string defaultPath = application.DefaultPaths.Select(VariableExpander.ExpandPath).FirstOrDefault(Directory.Exists);

								if (!string.IsNullOrEmpty(defaultPath))
								{
									return new string[] { defaultPath };
								}
							}
						}

						return new string[] { string.Empty };
					}

					return SplitInstallationPaths(item.Path, expandPaths);
				}

				if (useDefaultPaths)
				{
					if (application.DefaultPaths != null)
					{
						string defaultPath = application.DefaultPaths.Select(VariableExpander.ExpandPath).FirstOrDefault(Directory.Exists);

						if (!string.IsNullOrEmpty(defaultPath))
						{
							return new string[] { defaultPath };
						}
					}
				}

				return new string[] { string.Empty };
			}

			object installationPath = ReflectionUtils.GetPropertyValue(AppConfig.ActionQueueSettings, application.OptionPropertyName);

			// A property value that is not a string becomes null here and is handled like an unset
			// path.
			string optionPath = installationPath as string;

			if (string.IsNullOrEmpty(optionPath))
			{
				if (useDefaultPaths)
				{
					if (application.DefaultPaths != null)
					{
						string defaultPath = application.DefaultPaths.Select(VariableExpander.ExpandPath).FirstOrDefault(Directory.Exists);

						if (!string.IsNullOrEmpty(defaultPath))
						{
							return new string[] { defaultPath };
						}
					}
				}

				return new string[] { string.Empty };
			}

			return SplitInstallationPaths(optionPath, expandPaths);
		}

		/// <summary>
		/// A new list is built on each call, and its images are loaded again each time, because
		/// AllApplications calls this on every read. The second entry's path is resolved from the
		/// Program Files folder.
		/// </summary>
		public static IEnumerable<ApplicationInfo2> GetDefaultApplications()
		{
			List<ApplicationInfo2> list = new List<ApplicationInfo2>();

			string skypeExe = FileUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringTable.ReadString(54372));

			list.Add(RemoteAppCatalog.DefaultApplication);
			list.Add(new ApplicationInfo2(string.Empty, StringTable.ReadString(54372), ConnectionType.Skype, StringTable.ReadString(540652), FileUtils.Combine(PathUtils.ResolveInstallPath(StringTable.ReadString(54372), skypeExe), StringTable.ReadString(534092)), StringTable.ReadString(540695), CountryCodes.SkypeInstallationPathLabel, string.Empty, StringTable.ReadString(540714), ImageLoader.LoadImage(ImageKeys.SkypeSmall), ImageLoader.LoadImage(ImageKeys.SkypeLarge), false, false, false, (string)null));
			return list;
		}

		/// <summary>
		/// The order matters: SaveInstallationPath does not persist anything itself. The
		/// AppConfig.Save call at the end of SetExecutableOverride writes both changes.
		/// </summary>
		public static void SetInstallationPath(ApplicationInfo2 application, string installationPath, string executablePath)
		{
			if (application == null)
			{
				return;
			}

			SaveInstallationPath(application, installationPath);
			SetExecutableOverride(application, executablePath);
		}

		/// <summary>
		/// Empty segments are kept, so "dir1;;dir2" gives three entries with an empty middle one,
		/// and null input gives one empty entry. When expandPaths is set, each non-empty segment is
		/// expanded, trimmed of illegal characters and made absolute.
		/// </summary>
		public static string[] SplitInstallationPaths(string installationPath, bool expandPaths)
		{
			string[] paths = StringUtils.NullToEmpty(installationPath).Split(';');

			if (expandPaths)
			{
				for (int i = 0; i < paths.Length; i++)
				{
					if (!string.IsNullOrEmpty(paths[i]))
					{
						string path = FileUtils.TrimIllegalPathChars(VariableExpander.ExpandPath(paths[i]));

						if (string.IsNullOrEmpty(path))
						{
							paths[i] = string.Empty;
						}
						else
						{
							paths[i] = GetFullPathSafe(path);
						}
					}
				}
			}

			return paths;
		}

		private static string CombinePath(string directory, string fileName)
		{
			// An empty directory returns the file name alone, so ("", "app.exe") gives "app.exe"
			// relative to the current directory.
			if (string.IsNullOrEmpty(directory))
			{
				return fileName;
			}

			if (string.IsNullOrEmpty(fileName))
			{
				return directory;
			}

			return FileUtils.Combine(directory, fileName);
		}

		private static string GetFullPathSafe(string path)
		{
			// Any exception from Path.GetFullPath is swallowed, and the input is returned
			// unchanged.
			try
			{
				return Path.GetFullPath(path);
			}
			catch
			{
			}

			return path;
		}

		private static void SetExecutableOverride(ApplicationInfo2 application, string path)
		{
			if (application == null)
			{
				return;
			}

			// An empty path removes the override for this application. The index found in
			// ExecutableOverrideArray is used on ExecutableOverrideList, so both must list the
			// same entries in the same order.
			if (string.IsNullOrEmpty(path))
			{
				for (int i = 0; i < AppConfig.ActionQueueSettings.ExecutableOverrideArray.Length; i++)
				{
					CustomInstallationPath installationPath = AppConfig.ActionQueueSettings.ExecutableOverrideArray[i];

					if (installationPath.Name == application.Name)
					{
						AppConfig.ActionQueueSettings.ExecutableOverrideList.RemoveAt(i);
						break;
					}
				}
			}
			else
			{
				// Overriden options are stored in another list
				CustomInstallationPath installationPathOverridden = null;

				// The first override with a matching name is updated in place. If none exists, a
				// new entry is added to the list before its path is set.
				foreach (CustomInstallationPath installationPathO in AppConfig.ActionQueueSettings.ExecutableOverrideArray)
				{
					if (installationPathO.Name == application.Name)
					{
						installationPathOverridden = installationPathO;
						break;
					}
				}

				if (installationPathOverridden == null)
				{
					installationPathOverridden = new CustomInstallationPath();
					installationPathOverridden.Name = application.Name;
					AppConfig.ActionQueueSettings.ExecutableOverrideList.Add(installationPathOverridden);
				}


				installationPathOverridden.Path = path;
			}
			// Runs on both branches, so removing an override is also persisted.
			AppConfig.Save(false);
		}


		private static void SaveInstallationPath(ApplicationInfo2 application, string installationPath)
		{
			if (application == null)
			{
				return;
			}

			if (application.OptionPropertyName == null)
			{
				// The first entry whose name matches is updated, and otherwise a new entry is
				// appended. Nothing is saved here.
				foreach (CustomInstallationPath customPath in AppConfig.ActionQueueSettings.CustomInstallationPathArray)
				{
					if (customPath.Name != application.Name)
					{
						continue;
					}

					customPath.Path = installationPath;
					return;
				}

				AppConfig.ActionQueueSettings.CustomInstallationPathList.Add(new CustomInstallationPath
				                                                              {
				                                                                  Name = application.Name,
				                                                                  Path = installationPath
				                                                              });
				return;
			}

			// The application's named property on the settings object is assigned by reflection.
			ReflectionUtils.SetPropertyValue(AppConfig.ActionQueueSettings, application.OptionPropertyName, installationPath);
		}

		/// <summary>
		/// The checks run in order, and the first success returns true. Any check file found in the
		/// directory counts, and a check path with a particular ending also counts when a further
		/// file inside it exists. If no check file is found, a custom executable override decides
		/// the result. Only without an override is executableName tested, and if neither applies
		/// the result is false.
		/// </summary>
		public static bool HasRequiredFiles(string directory, ApplicationInfo2 application, string executableName)
		{
			// We want a completed path
			directory = VariableExpander.ExpandPath(directory);

			// If null or empty, we consider as true
			if (ArrayUtils.IsNullOrEmpty(application.CheckFileNames))
			{
				return true;
			}

			foreach (string checkFileName in application.CheckFileNames)
			{
				string filePath = CombinePath(directory, checkFileName);

				if (File.Exists(filePath))
				{
					return true;
				}

				if (filePath.EndsWith(StringTable.ReadString(540755), StringComparison.Ordinal))
				{
					if (File.Exists(CombinePath(filePath, StringTable.ReadString(540764))))
					{
						return true;
					}				
				}
			}

			string customExecutablePath = GetCustomExecutablePath(application.Name);

			if (!String.IsNullOrEmpty(customExecutablePath))
			{
				// An override, when present, decides the result alone, and executableName is then
				// ignored.
				return File.Exists(CombinePath(directory, customExecutablePath));
			}

			if (!String.IsNullOrEmpty(executableName))
				return File.Exists(CombinePath(directory, executableName));

			return false;
		}
	}
}
