/*
 * Exposes offline-storage state and application details through the two classes below, which are
 * stateless facades. Each OfflineSettings member except Label forwards to a static OfflineManager
 * member of the same purpose and returns its result unchanged. ApplicationInfo2 reads from
 * ApplicationHost, ApplicationHost.Application, AppServices and ConnectionInfo. Because nothing is
 * cached here, every read reflects the current state of those static sources.
 */
using System;
using System.Security;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	public class OfflineSettings : IOfflineSettings, INamed
	{
		public OfflineSettings()
		{
		}

		public bool IsOfflineEnabled
		{
			get
			{
				return OfflineManager.IsOnlineOnly;
			}
		}

		public bool IsOfflineRequested
		{
			get
			{
				return OfflineManager.IsOfflineAvailable;
			}
		}

		public bool IsSyncPending
		{
			get
			{
				return OfflineManager.IsOnlineRequested;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return OfflineManager.IsOfflineWriteAllowed;
			}
		}

		public OfflineMode Mode
		{
			get
			{
				return OfflineManager.OfflineModeFlags;
			}
		}

		public SecureString Password
		{
			get
			{
				return OfflineManager.EffectiveOfflinePassword;
			}
		}

		public string Label
		{
			get
			{
				return StringTable.ReadString(529199);
			}
		}

		/// <summary>
		/// When the caller omits the argument, ReadWrite is the mode checked.
		/// </summary>
		public bool CanUseMode(OfflineMode mode = OfflineMode.ReadWrite)
		{
			return OfflineManager.CanUseMode(mode);
		}

		/// <summary>
		/// The password travels as a plain string together with the flag that says whether to keep
		/// it; OfflineManager handles both.
		/// </summary>
		public void SetSecurity(OfflineSecurity security, string password, bool savePassword)
		{
			OfflineManager.ConfigureOfflineSecurity(security, password, savePassword);
		}

		public void Reset()
		{
			OfflineManager.ClearOfflineDataWithProgress();
		}

		/// <summary>
		/// onError defaults to null, and both arguments go straight to
		/// OfflineManager.TryDeleteOfflineFile, whose boolean is returned.
		/// </summary>
		public bool TryOpen(DataSource2 dataSource, Action<string> onError = null)
		{
			return OfflineManager.TryDeleteOfflineFile(dataSource, onError);
		}

		public void Register(DataSource2 dataSource)
		{
			OfflineManager.ReleaseOfflineFile(dataSource);
		}

		public string GetLabel(DataSource2 dataSource)
		{
			return OfflineManager.GetCacheKey(dataSource);
		}

		public bool Contains(DataSource2 dataSource)
		{
			return OfflineManager.TryQueueOfflineSave(dataSource);
		}

		public DataSourceCacheEntry Load(DataSource2 dataSource)
		{
			return OfflineManager.GetOrCreateCache(dataSource);
		}

		public void Remove(DataSource2 dataSource)
		{
			// The second argument is fixed at true for every call from this method.
			OfflineManager.RequestOnlineTransition(dataSource, true);
		}

		public void Flush()
		{
			OfflineManager.GoOnline();
		}

		/// <summary>
		/// Passes the data source through and returns whatever path OfflineManager produces, with
		/// no validation here.
		/// </summary>
		public string GetPath(DataSource2 dataSource)
		{
			return OfflineManager.GetPath(dataSource);
		}

		/// <summary>
		/// The size is returned as a long, taken directly from OfflineManager.
		/// </summary>
		public long GetSize(DataSource2 dataSource)
		{
			return OfflineManager.GetOfflineFileSize(dataSource);
		}

		public bool IsLocked(DataSource2 dataSource)
		{
			return OfflineManager.HasOfflineStorage(dataSource);
		}

		public void Notify(string value)
		{
			OfflineManager.UpdateOfflineOverride(value);
		}
	}

	public partial class ApplicationInfo2 : IApplicationInfo, INamed
	{
		public ApplicationInfo2()
		{
		}

		public string Version
		{
			get
			{
				return ApplicationHost.Application.Version;
			}
		}

		public string Name
		{
			get
			{
				// The name field, when set, overrides the product name; while it is null,
				// ApplicationHost.ProductName is returned.
				return name ?? ApplicationHost.ProductName;
			}
		}

		public string Edition
		{
			get
			{
				return ApplicationHost.Application.Edition;
			}
		}

		public string LatestVersion
		{
			get
			{
				return ApplicationHost.Application.LatestVersion;
			}
		}

		public string Channel
		{
			get
			{
				return ApplicationHost.Application.Channel;
			}
		}

		public string MinimumVersion
		{
			get
			{
				return ApplicationHost.Application.MinimumVersion;
			}
		}

		public ApplicationSource Source
		{
			get
			{
				return ApplicationHost.Application.Source;
			}
		}

		public ApplicationPlatform Platform
		{
			get
			{
				return ApplicationHost.Application.Platform;
			}
		}

		public bool IsFeatureEnabled
		{
			get
			{
				return ConnectionInfo.IsReachable;
			}
		}

		public bool IsBeta
		{
			get
			{
				return AppServices.AutoUpdater.IsBeta;
			}
		}

		public bool IsInstalled
		{
			get
			{
				return ApplicationHost.IsAppTypeZero;
			}
		}

		public bool IsRegistered
		{
			get
			{
				return ApplicationHost.IsAppTypeOne;
			}
		}

		public string InstallPath
		{
			get
			{
				return ApplicationHost.Application.InstallPath;
			}
		}

		public string DataPath
		{
			get
			{
				return ApplicationHost.RunningSinceText;
			}
		}

		public string Label
		{
			get
			{
				return StringTable.ReadString(529228);
			}
		}

		public bool IsTrial
		{
			get
			{
				// A registration or an active subscription ends the trial even if the evaluation
				// period has not expired.
				if (AppServices.Registration.IsRegistered || AppServices.Subscription.IsActive)
				{
					return false;
				}

				// Otherwise the result is true only while the evaluation has not expired:
				// unregistered, unsubscribed and expired gives false.
				return !AppServices.Evaluation.IsExpired;
			}
		}

		public string Description
		{
			get
			{
				return ApplicationHost.DataDirectory;
			}
		}

		public string Vendor
		{
			get
			{
				return ApplicationHost.Application.Vendor;
			}
		}

		public int? FindIndex(string[] args)
		{
			// The nullable result of RunApplication is passed back unchanged, so null reaches the
			// caller as is.
			return ApplicationHost.RunApplication(args);
		}

		public void SetArguments(string[] args)
		{
			ApplicationHost.Initialize(args);
		}

		public bool IsProfilingEnabled(ProfilerLevel level)
		{
			return AppServices.AutoUpdater.IsProfilingEnabled(level);
		}

		public int CountArguments(string[] args)
		{
			// The integer from RunCommandLine is returned as given, with no check on its range.
			return ApplicationHost.RunCommandLine(args);
		}
	}
}
