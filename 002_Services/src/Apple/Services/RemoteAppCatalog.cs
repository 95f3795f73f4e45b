/*
 * Describes a default application entry built from string-table names, the ProgramFiles folder as
 * the search location, two candidate executable names and the small and large RDP session images.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using System;

namespace App.Connections
{
    public class RemoteAppCatalog
    {
        public RemoteAppCatalog()
        {
        }
        private static readonly string applicationName = StringTable.ReadString(540341);

		private static readonly string executableName = StringTable.ReadString(540404);

		private static readonly string alternateExecutableName = StringTable.ReadString(540461);

		/// <summary>
		/// Resolved once, when the type initializes.
		/// </summary>
		private static readonly string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

		private static readonly string extraInfo = StringTable.ReadString(540514);

		/// <summary>
		/// The expression-bodied property builds a new ApplicationInfo2 and loads both images on
		/// every read; the executable names are listed with the primary one first.
		/// </summary>
		[Provider(typeof(ProviderType))]
		public static ApplicationInfo2 DefaultApplication => new ApplicationInfo2(string.Empty, applicationName, ConnectionType.CustomForTools, StringTable.ReadString(540292), new string[]
		{
			programFilesPath
		}, new string[]
		{
			executableName,
			alternateExecutableName
		}, EnumFormatter.ApplicationKind.Default, string.Empty, extraInfo, ImageLoader.LoadImage(ImageKeys.SessionRDPSmall), ImageLoader.LoadImage(ImageKeys.SessionRDPLarge), false, false, false, null);
	}
}
