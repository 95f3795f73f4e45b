/*
 * Exposes application lookup under a name and description read from the string table. Each query
 * passes straight to ApplicationLocator, except the path-by-name lookup, which asks the macOS
 * shared workspace.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using MonoMac.AppKit;
using MonoMac.Foundation;
namespace App.Connections
{
	public class RdpApplicationProvider: ApplicationProviderBase, INamed
	{
        public RdpApplicationProvider()
        {
        }
        public string Name
        {
            get { return StringTable.ReadString(540245); }
        }

        public string Description
        {
            get { return StringTable.ReadString(54372); }
        }

        public bool IsApplicationInstalled(string applicationName, bool useCache = true)
        {
            // useCache is passed on unchanged, so the locator alone decides whether a cached
            // answer is used.
            return ApplicationLocator.IsInstalled(applicationName, useCache);
        }

        public string GetApplicationPath(string appName)
        {
            // Resolved by macOS from the application name rather than through ApplicationLocator.
            return NSWorkspace.SharedWorkspace.FullPathForApplication(appName);
        }

        public string LocateApplication(string applicationName, bool includeX86, bool includeX64, bool firstOnly)
        {
            return ApplicationLocator.GetInstallationPath(applicationName, includeX86, includeX64, firstOnly);
        }

        public string[] ListApplications(ApplicationInfo2 application, bool includeX86, bool includeX64)
        {
            return ApplicationLocator.GetInstallationPaths(application, includeX86, includeX64);
        }
	}
}
