using System;
using Microsoft.Win32;

namespace App.Connections
{
	/// <summary>
	/// Finds where outside applications are installed (AppServices.ApplicationLocator).
	/// </summary>
	public class ApplicationLocatorService
	{
		private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

		/// <summary>
		/// The path of an application: the user's override first, then its known installation paths.
		/// </summary>
		public string FindPath(string name)
		{
			string path = ApplicationLocator.GetCustomExecutablePath(name);
			if (!string.IsNullOrEmpty(path))
			{
				return path;
			}

			return ApplicationLocator.GetInstallationPath(name, true, true, false);
		}

		/// <summary>
		/// The installation folder that the application's uninstall entry gives, else its known path.
		/// </summary>
		public string GetRegistryUninstallPath(string name)
		{
			try
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UninstallKey + name))
				{
					string location = key == null ? null : key.GetValue("InstallLocation") as string;
					if (!string.IsNullOrEmpty(location))
					{
						return location;
					}
				}
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.WriteDebugLog(ex.Message, Daldevel.RemoteDesktopManager.DebugLevel.Debug, false);
			}

			return FindPath(name);
		}
	}
}
