// Stand-in for MonoMac's Foundation.NSBundle: macOS Cocoa is the host and is not rebuilt.
// The program is not an application bundle: its paths are the folder of the running executable.
using System;
using System.IO;
using System.Reflection;

namespace MonoMac.Foundation
{
	public class NSBundle : NSObject
	{
		/// <summary>The fixed bundle identifier of this application.</summary>
		const string ApplicationIdentifier = "com.daldevel.remotedesktopmanager";

		static readonly NSBundle mainBundle = new NSBundle(GetExecutableFolder());

		readonly string bundlePath;

		NSBundle(string bundlePath)
		{
			this.bundlePath = bundlePath;
		}

		public static NSBundle MainBundle
		{
			get { return mainBundle; }
		}

		public string BundleIdentifier
		{
			get { return ApplicationIdentifier; }
		}

		public string BundlePath
		{
			get { return bundlePath; }
		}

		public string ResourcePath
		{
			get { return bundlePath; }
		}

		public string PrivateFrameworksPath
		{
			get { return bundlePath; }
		}

		static string GetExecutableFolder()
		{
			Assembly entry = Assembly.GetEntryAssembly();
			string folder = entry != null && !string.IsNullOrEmpty(entry.Location)
				? Path.GetDirectoryName(entry.Location)
				: AppDomain.CurrentDomain.BaseDirectory;

			return folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		}
	}
}
