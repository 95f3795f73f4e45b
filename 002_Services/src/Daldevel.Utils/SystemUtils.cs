using System;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;

namespace Daldevel.Utils
{
	/// <summary>
	/// Facts about the operating system and the process.
	/// </summary>
	public static class SystemUtils
	{
		private static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		/// <summary>
		/// The folders of the PATH environment variable, expanded, in order.
		/// </summary>
		public static string[] GetEnvironmentPaths
		{
			get
			{
				string value = Environment.GetEnvironmentVariable("PATH");
				if (string.IsNullOrEmpty(value))
				{
					return new string[0];
				}

				return value.Split(new[] { System.IO.Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries)
					.Select(path => Environment.ExpandEnvironmentVariables(path.Trim().Trim('"')))
					.Where(path => path.Length > 0)
					.ToArray();
			}
		}

		/// <summary>
		/// True in a remote session: a Remote Desktop session on Windows, an SSH session elsewhere.
		/// </summary>
		public static bool IsRunningInTerminalServices
		{
			get
			{
				if (IsWindows)
				{
					string sessionName = Environment.GetEnvironmentVariable("SESSIONNAME");
					return !string.IsNullOrEmpty(sessionName) && !string.Equals(sessionName, "Console", StringComparison.OrdinalIgnoreCase);
				}

				return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SSH_CONNECTION")) || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SSH_CLIENT"));
			}
		}

		/// <summary>
		/// True on a server edition of Windows (product type other than "WinNT"); false elsewhere.
		/// </summary>
		public static bool IsServer
		{
			get
			{
				if (!IsWindows)
				{
					return false;
				}

				string productType = RegistryUtils.GetStringValue(Registry.LocalMachine, @"SYSTEM\CurrentControlSet\Control\ProductOptions", "ProductType");
				return !string.IsNullOrEmpty(productType) && !string.Equals(productType, "WinNT", StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>
		/// True when the process runs as a 32-bit process.
		/// </summary>
		public static bool RunningInX86
		{
			get { return !Environment.Is64BitProcess; }
		}

		/// <summary>
		/// The operating system's name and version, and its bitness.
		/// </summary>
		public static string OSInfo
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", Environment.OSVersion.VersionString, Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit");
			}
		}
	}
}
