// Stand-in for MonoMac's AppKit.NSWorkspace: macOS Cocoa is the host and is not rebuilt.
// An application is found by its bundle name in the Applications folders (the system's and the user's).
using System;
using System.IO;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public class NSWorkspace : NSObject
	{
		static readonly NSWorkspace sharedWorkspace = new NSWorkspace();

		public static NSWorkspace SharedWorkspace
		{
			get { return sharedWorkspace; }
		}

		/// <summary>The path of the application bundle of a name; null when there is none.</summary>
		public string FullPathForApplication(string appName)
		{
			if (string.IsNullOrEmpty(appName))
			{
				return null;
			}

			string bundleName = appName.EndsWith(".app", StringComparison.OrdinalIgnoreCase) ? appName : appName + ".app";
			string userApplications = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Applications");
			foreach (string folder in new[] { "/Applications", userApplications })
			{
				string path = Path.Combine(folder, bundleName);
				if (Directory.Exists(path))
				{
					return path;
				}
			}

			return null;
		}
	}
}
