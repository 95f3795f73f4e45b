using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A path the user gave for an application.
	/// </summary>
	[Serializable]
	public class CustomInstallationPath
	{
		/// <summary>Name of the application.</summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>Path of its executable.</summary>
		public string Path { get; set; } = string.Empty;
	}
}
