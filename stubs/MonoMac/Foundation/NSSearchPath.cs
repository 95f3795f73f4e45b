// Stand-in for MonoMac's Foundation.NSSearchPath: macOS Cocoa is the host and is not rebuilt.
// The user's folders follow the XDG base directories: application support -> $XDG_DATA_HOME or ~/.local/share,
// caches -> $XDG_CACHE_HOME or ~/.cache.
using System;
using System.IO;

namespace MonoMac.Foundation
{
	public static class NSSearchPath
	{
		public static string[] GetDirectories(NSSearchPathDirectory directory, NSSearchPathDomain domainMask, bool expandTilde = true)
		{
			if ((domainMask & NSSearchPathDomain.User) == 0)
			{
				return new string[0];
			}

			string variable;
			string relative;
			switch (directory)
			{
				case NSSearchPathDirectory.ApplicationSupportDirectory:
					variable = "XDG_DATA_HOME";
					relative = Path.Combine(".local", "share");
					break;
				case NSSearchPathDirectory.CachesDirectory:
					variable = "XDG_CACHE_HOME";
					relative = ".cache";
					break;
				default:
					return new string[0];
			}

			string fromEnvironment = Environment.GetEnvironmentVariable(variable);
			if (!string.IsNullOrEmpty(fromEnvironment) && Path.IsPathRooted(fromEnvironment))
			{
				return new[] { fromEnvironment };
			}

			if (!expandTilde)
			{
				return new[] { "~" + Path.DirectorySeparatorChar + relative };
			}

			string home = Environment.GetEnvironmentVariable("HOME");
			if (string.IsNullOrEmpty(home))
			{
				home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			}

			return new[] { Path.Combine(home, relative) };
		}
	}
}
