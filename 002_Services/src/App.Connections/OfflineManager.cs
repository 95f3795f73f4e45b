using System;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Members of OfflineManager that its callers name differently from the first-commit part
	/// (RemoteDesktopManager/Services/OfflineManager.cs): each hands on to the member doing the work.
	/// </summary>
	public static partial class OfflineManager
	{
		/// <summary>
		/// True when the current data source works offline (same as IsOnlineRequested, which returns CurrentDataSource.IsOffline).
		/// </summary>
		public static bool IsOffline
		{
			get { return IsOnlineRequested; }
		}

		public static bool IsOfflineModeAllowed(OfflineMode mode)
		{
			return IsInOfflineMode(mode);
		}

		public static bool CanUseMode(OfflineMode mode)
		{
			return IsInOfflineMode(mode);
		}

		public static string GetOfflineFilePath(DataSource2 dataSource)
		{
			return GetCacheFilePath(dataSource);
		}

		public static string GetPath(DataSource2 dataSource)
		{
			return GetCacheFilePath(dataSource);
		}

		internal static void ProcessMessage(string message, Action<string> errorMessageMethod = null)
		{
			OnDebugMessage(message, errorMessageMethod);
		}

		internal static void ProcessMessage(Exception ex, Action<string> errorMessageMethod = null)
		{
			OnDebugMessage(ex, errorMessageMethod);
		}
	}
}
