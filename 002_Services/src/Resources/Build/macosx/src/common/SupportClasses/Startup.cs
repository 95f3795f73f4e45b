/*
 * Drives the application's lifetime on macOS. RunApplication sets up diagnostics, the working
 * directory and formatting, then either sends a repeated argument-less launch to command-line
 * handling or runs setup. Initialize opens dialogs and the default play list and, outside
 * PowerShell, starts the IPC server that CleanupOnExit later stops. Static fields hold the start
 * time, the design and closing flags and the startup options, and the static constructor stamps
 * the start time and sets design mode until RunApplication clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.IO;
using System.Runtime.InteropServices;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;

namespace App.Connections
{
	public static class ApplicationHost
	{
		#region Constants

		/// <summary>
		/// Set once in the static constructor, so uptime counts from the first use of this class,
		/// not from process start.
		/// </summary>
		private static readonly DateTime _startTime;

		#endregion
		#region Fields

		private static bool _indesign;
		private static RDMOServiceType _initialRDMOServiceType;
		private static bool _initialSupportsAutomaticGraphicsSwitching;
		private static bool _isClosing;

		#endregion

		static ApplicationHost()
		{
			_startTime = DateTime.Now;

			InDesign = true;
		}

		#region Properties

		public static string ProductName
		{
			get { return Application.ProductName; }
		}

		public static ConnectionAccessRight[] AllItems
		{
			get
			{
				// Builds a fresh array on each read, with label, catalog and then
				// credential-resolver providers in that order; resizing or replacing entries in it
				// leaves the source lists unchanged.
				var providers = new List<ConnectionAccessRight>();
				providers.AddRange(ConnectionLabels.Providers);
				providers.AddRange(ProviderCatalog.Providers);
				providers.AddRange(CredentialResolver.Providers);
				return providers.ToArray();
			}
		}

		public static ApplicationInfo Application
		{
			get { return ServiceLocator.Current.Value; }
		}

		public static bool InDesign
		{
			get { return _indesign; }
			internal set { _indesign = value; }
		}

		public static RDMOServiceType InitialRDMOServiceType
		{
			get { return _initialRDMOServiceType; }
			set { _initialRDMOServiceType = value; }
		}

		public static bool InitialSupportsAutomaticGraphicsSwitching
		{
			get { return _initialSupportsAutomaticGraphicsSwitching; }
			set { _initialSupportsAutomaticGraphicsSwitching = value; }
		}

		public static bool IsAppTypeTwo
		{
			get { return Application.CurrentApplicationType == ApplicationType.Console; }
		}

		public static bool IsClosing
		{
			get { return _isClosing; }
			set { _isClosing = value; }
		}

		public static bool IsUnix
		{
			get
			{
				// The platform is cast to int so raw values can be tested; 4 and 6 are
				// PlatformID.Unix and PlatformID.MacOSX, and 128 is also counted as Unix here.
				var p = (int)Environment.OSVersion.Platform;
				return p == 4 || p == 6 || p == 128;
			}
		}

		public static bool IsAppTypeZero
		{
			get { return Application.CurrentApplicationType == ApplicationType.Windows; }
		}

		public static bool IsAppTypeOne
		{
			get { return Application.CurrentApplicationType == ApplicationType.WindowsConsole; }
		}

		public static string MemoryUsageText
		{
			get { return string.Format(Labels.lblMemoryUsageValue, PathUtils.WorkingSetSize, CountryCodes.MB); }
		}

		public static string RunningSinceText
		{
			get { return string.Format(Labels.lblRunningSinceValue, DateTimeHumanizer.FormatDuration(DateTime.Now - StartTime)); }
		}

		public static DateTime StartTime
		{
			get { return _startTime; }
		}

		public static string DataDirectory
		{
			get { return ProcessProvider.DataPath; }
		}

		#endregion
		#region Methods

		[DllImport("/System/Library/Frameworks/ApplicationServices.framework/ApplicationServices")]
		private extern static bool AXIsProcessTrustedWithOptions(IntPtr options);

		public static bool IsAccessibilityTrusted()
		{
			// Builds a one-entry options dictionary whose key comes from the string table and
			// whose value is true, then passes its native handle to the ApplicationServices call.
			var dictionary = NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), NSObject.FromObject(StringTable.ReadString(5862)));
			return AXIsProcessTrustedWithOptions(dictionary.Handle);
		}

		public static void CleanupOnExit()
		{
			// The directory is deleted and the IPC server and events are stopped before the try
			// block, so an exception from any of these three calls leaves the method before any
			// data source is logged off.
			bool noResult = FileUtils.DeleteDirectory(AppPaths.DocumentsFolderPath, true, true, true, false, new string[0], new string[0]);

			IpcProxyHost.StopServer();
			ConnectionEvents.Shutdown();

			try
			{
				// Only sources still logged in are logged off; the first exception ends the loop,
				// and it is written to the dialog log only when ProcessProvider allows it.
				foreach (DataSource2 entry in ConnectionHelper.DataSources)
				{
					if (entry.IsLogged)
					{
						entry.Logoff(true);
					}
				}
			}
			catch (Exception ex)
			{
				if (ProcessProvider.IsExceptionLoggable)
				{
					AppServices.Dialogs.LogException(ex.ToString(), false);
				}
			}
		}

		/// <summary>
		/// Force the working directory to the program assembly directory.
		/// This is particularly useful when the application is cascaded in many directories and the user launch the application from there.
		/// </summary>
		public static void SetWorkingDirectory()
		{
			string workingdir = Path.GetDirectoryName(AppPaths.ExecutableDataFolder);

			if (string.IsNullOrEmpty(workingdir))
			{
				// Falls back to the executable's own directory when the data folder yields no
				// directory name.
				workingdir = Path.GetDirectoryName(ProcessProvider.ExecutablePath);
			}

			Environment.CurrentDirectory = StringUtils.NullToEmpty(workingdir);
		}

		public static int? RunApplication(string[] args)
		{
			DiagnosticsSetup.Initialize();

			// Cleared before any other startup step, so later code sees InDesign as false.
			InDesign = false;

			SetWorkingDirectory();

			EnumFormatter.Initialize();

			if (!AppConfig.ExitRequested)
			{
				SingleInstance.OneInstance = true;
				SingleInstance.InstanceName = ProductName;

				// A code is returned here only for a launch with no arguments, outside PowerShell,
				// that finds another instance already running; every other path runs setup and
				// returns null.
				if (ArrayUtils.IsNullOrEmpty(args))
				{
					if (!ScriptHost.IsPowerShell)
					{
						if (!SingleInstance.IsFirstInstance(true))
						{
							return RunCommandLine(args);
						}
					}
				}
			}

			AppConfig.RunSetup();
			Edition.CenterMainForm();
			return null;
		}

		public static void Initialize(string[] args)
		{
			AppServices.Dialogs.Initialize();
			PlayListManager.OpenDefaultPlayList();

			if (!ScriptHost.IsPowerShell)
			{
				IpcProxyHost.StartServer();
			}
		}

		public static int RunCommandLine(string[] args)
		{
			try
			{
				if (ArrayUtils.IsNullOrEmpty(args))
				{
					ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(5915), DebugLevel.Normal, false);
				}
				else
				{
					ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(5960), DebugLevel.Normal, false);
				}

				for (int i = 0; i < args.Length; i++)
				{
					ConnectionLogHelper.WriteDebugLog(string.Format(StringTable.ReadString(6055), i, args[i]), DebugLevel.All, false);
				}

				// Any exception from logging or parsing goes to HandleThreadAbort and the method
				// returns -1; a run without one returns 0.
				ChannelSettings.Parse(args);

				ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(6122), DebugLevel.All, false);
				return 0;
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.HandleThreadAbort(ex);
				return -1;
			}
		}

		public static void RestartApplication()
		{
			// Path of a helper inside the bundle's private frameworks folder, which gets the
			// bundle path as its only argument.
			var huh = System.IO.Path.Combine(NSBundle.MainBundle.PrivateFrameworksPath, StringTable.ReadString(6211));
			var currentpath = NSBundle.MainBundle.BundlePath;
			var task = new NSTask();
			task.LaunchPath = huh;
			task.Arguments = new [] { currentpath };
			task.StandardInput = NSPipe.Create();
			task.Launch();
			// Terminate is called only after Launch returns, so the helper has already started
			// when this process exits.
			NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
		}

		#endregion
	}
}
