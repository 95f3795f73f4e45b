// Stand-in for MonoMac's Foundation.NSProcessInfo: macOS Cocoa is the host and is not rebuilt.
// It answers with the version of the system this program runs on.
using System;

namespace MonoMac.Foundation
{
	public class NSProcessInfo : NSObject
	{
		static readonly NSProcessInfo processInfo = new NSProcessInfo();

		public static NSProcessInfo ProcessInfo
		{
			get { return processInfo; }
		}

		public NSOperatingSystemVersion OperatingSystemVersion
		{
			get
			{
				Version version = Environment.OSVersion.Version;
				return new NSOperatingSystemVersion { Major = version.Major, Minor = version.Minor, PatchVersion = Math.Max(version.Build, 0) };
			}
		}

		public string OperatingSystemVersionString
		{
			get { return Environment.OSVersion.VersionString; }
		}
	}

	public struct NSOperatingSystemVersion
	{
		public int Major;

		public int Minor;

		public int PatchVersion;
	}
}
