/*
 * Reports facts about the running Mac and process through the OsInfo class. Machine, user, data
 * path, portability, process and process name are passed through from ProcessProvider. The OS
 * version checks go to NSProcessInfo. The version description reads a property-list dictionary
 * from disk and falls back to the system version string when that file is absent.
 */
using System.Diagnostics;
using System.IO;
using Daldevel.RemoteDesktopManager;
using MonoMac.Foundation;

namespace App.Connections
{
	public class OsInfo : IPlatformInfo, INamed
	{
		public OsInfo()
		{

		}

		public string MachineName
		{
			get { return ProcessProvider.MachineName; }
		}

		public string UserName
		{
			get { return ProcessProvider.UserName; }
		}

		public string DataDirectory
		{
			get { return ProcessProvider.DataPath; }
		}

		public bool IsPortable
		{
			get { return ProcessProvider.IsPortable; }
		}

		public bool IsMavericksOrLater
		{
			get
			{
				var version = NSProcessInfo.ProcessInfo.OperatingSystemVersion;

			    // Any major version above 10 passes outright; for example 11.0 returns true here
			    // without looking at the minor number.
			    if (version.Major > 10)
			    {
			        return true;
			    }

			    // Within major 10 the minor number decides: 10.8 gives false and 10.9 gives true.
			    return version.Major == 10 && version.Minor >= 9;
			}
		}

		public string OsVersionDescription
		{
			get
			{
				// The same StringTable entry is used for the existence check and for the load, so
				// both always refer to one path.
				if (File.Exists(StringTable.ReadString(528894)))
				{
					var file = NSDictionary.FromFile(StringTable.ReadString(528894));

					var name = ((NSString)file.ValueForKey(new NSString(StringTable.ReadString(528991)))).ToString();
					// The format string from StringTable receives two values read from the
					// dictionary, and the result is appended to the name read above.
					var version = string.Format(StringTable.ReadString(529014), ((NSString)file.ValueForKey(new NSString(StringTable.ReadString(529063)))).ToString(), ((NSString)file.ValueForKey(new NSString(StringTable.ReadString(529114)))).ToString());
					return name + version;
				}
				else
				{
					var versionStruct = NSProcessInfo.ProcessInfo.OperatingSystemVersionString;
					// Fallback when the file is missing: a fixed prefix followed by the raw
					// version string from NSProcessInfo.
					return StringTable.ReadString(529153) + versionStruct;
				}
			}
		}

		public Process CurrentProcess
		{
			get { return ProcessProvider.CurrentProcess; }
		}
		public string ProcessName
		{
			get { return ProcessProvider.ProcessName; }
		}

		public string PlatformName
		{
			get
			{
				return StringTable.ReadString(529172);
			}
		}
  }
}
