using System;
using System.Diagnostics;
using System.IO;

namespace App.Connections
{
	/// <summary>
	/// Facts about the running process.
	/// </summary>
	public static class ProcessProvider
	{
		public static Process CurrentProcess
		{
			get { return Process.GetCurrentProcess(); }
		}

		/// <summary>
		/// The folder of the program's data.
		/// </summary>
		public static string DataPath
		{
			get { return AppPaths.ApplicationFolder; }
		}

		public static string ExecutablePath
		{
			get { return Path.Combine(ApplicationHost.Application.InstallPath, ApplicationHost.Application.ExecutableName); }
		}

		/// <summary>
		/// Name of this instance when several instances of the program run side by side; empty for the default one.
		/// </summary>
		public static string InstanceName { get; set; }

		public static bool IsDebugMode
		{
			get { return Debugger.IsAttached; }
		}

		public static bool IsDeveloperMode
		{
			get { return IsDebugMode; }
		}

		/// <summary>
		/// Exceptions are logged once the program runs (not while it is being designed).
		/// </summary>
		public static bool IsExceptionLoggable
		{
			get { return !ApplicationHost.InDesign; }
		}

		public static string OSFlavour
		{
			get { return Environment.OSVersion.VersionString; }
		}

		public static string Version
		{
			get { return ApplicationHost.Application.Version; }
		}

		public static string MachineName
		{
			get { return Environment.MachineName; }
		}

		public static string UserName
		{
			get { return Environment.UserName; }
		}

		/// <summary>
		/// The settings are kept in the user's data folder (AppPaths), never beside the program.
		/// </summary>
		public static bool IsPortable
		{
			get { return false; }
		}

		public static string ProcessName
		{
			get { return CurrentProcess.ProcessName; }
		}
	}
}
