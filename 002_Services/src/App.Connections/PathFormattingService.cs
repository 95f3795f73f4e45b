using System;

namespace App.Connections
{
	/// <summary>
	/// Expands the variables of paths (AppServices.PathFormatting).
	/// </summary>
	public class PathFormattingService
	{
		/// <summary>
		/// Expands the program's variables and the environment variables of a path.
		/// </summary>
		public string ExpandPath(string path)
		{
			return VariableExpander.ExpandPath(path);
		}

		/// <summary>
		/// Expands the environment variables and the names of the user's known folders.
		/// </summary>
		public string ExpandEnvironmentVariableKnownFolders(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return path;
			}

			string result = ReplaceFolder(path, "%MYDOCUMENTS%", Environment.SpecialFolder.MyDocuments);
			result = ReplaceFolder(result, "%DESKTOP%", Environment.SpecialFolder.DesktopDirectory);
			result = ReplaceFolder(result, "%APPDATA%", Environment.SpecialFolder.ApplicationData);
			result = ReplaceFolder(result, "%LOCALAPPDATA%", Environment.SpecialFolder.LocalApplicationData);
			result = ReplaceFolder(result, "%USERPROFILE%", Environment.SpecialFolder.UserProfile);
			return Environment.ExpandEnvironmentVariables(result);
		}

		private static string ReplaceFolder(string path, string token, Environment.SpecialFolder folder)
		{
			int index = path.IndexOf(token, StringComparison.OrdinalIgnoreCase);
			if (index < 0)
			{
				return path;
			}

			return path.Substring(0, index) + Environment.GetFolderPath(folder) + path.Substring(index + token.Length);
		}
	}
}
