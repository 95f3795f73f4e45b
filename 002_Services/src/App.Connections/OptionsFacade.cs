/*
 * Exposes application settings to callers as a flat set of typed properties, each of which reads
 * from AppConfig.ActionQueueSettings at the moment it is accessed, so nothing is cached in this
 * object. A smaller group of properties also has setters that write the value straight into that
 * same settings object, where any other reader of ActionQueueSettings will find it. RefreshOptions
 * asks AppConfig to reload settings, and IsDebugEnabled forwards a debug-level query.
 * LocalizedLabel is the only property that reads from the string table rather than the settings.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Holds no fields of its own; every value lives in the shared settings object, so two
	/// instances of this class always report the same state and a write through one is visible
	/// through the other.
	/// </summary>
	public class OptionsFacade : OptionsBase, INamed
	{
		/// <summary>
		/// Read-only here: there is no setter, so changing this value means going through the
		/// Settings property or AppConfig directly.
		/// </summary>
		public bool ARDUseOpenGL
		{
			get
			{
				return AppConfig.ActionQueueSettings.ARDUseOpenGL;
			}
		}

		public bool AllowTabArrangement
		{
			get
			{
				return AppConfig.ActionQueueSettings.AllowTabArrangement;
			}
		}

		public bool AllowTabUndocking
		{
			get
			{
				return AppConfig.ActionQueueSettings.AllowTabUndocking;
			}
		}

		public bool CheckForUpdateIncludeBeta
		{
			get
			{
				return AppConfig.ActionQueueSettings.CheckForUpdateIncludeBeta;
			}
		}

		public AutoUpdateType CheckForUpdateType
		{
			get
			{
				return AppConfig.ActionQueueSettings.CheckForUpdateType;
			}
		}

		public int CommandLineCodePage
		{
			get
			{
				return AppConfig.ActionQueueSettings.CommandLineCodePage;
			}
		}

		/// <summary>
		/// One of the read-write properties: the setter writes into the same settings member the
		/// getter reads, with no validation or save step in this class.
		/// </summary>
		public string[] ConnectionStatusReportSelectedStatusIDs
		{
			get
			{
				return AppConfig.ActionQueueSettings.ConnectionStatusReportSelectedStatusIDs;
			}
			set
			{
				AppConfig.ActionQueueSettings.ConnectionStatusReportSelectedStatusIDs = value;
			}
		}

		public CloneOptions CopyOptionParameters
		{
			get
			{
				return AppConfig.ActionQueueSettings.CopyOptionParameters;
			}
			set
			{
				AppConfig.ActionQueueSettings.CopyOptionParameters = value;
			}
		}

		public bool CopyOptionResolveVariables
		{
			get
			{
				return AppConfig.ActionQueueSettings.CopyOptionResolveVariables;
			}
			set
			{
				AppConfig.ActionQueueSettings.CopyOptionResolveVariables = value;
			}
		}

		public FtpApplication DefaultFtpApplication
		{
			get
			{
				return AppConfig.ActionQueueSettings.DefaultFtpApplication;
			}
		}

		public WebBrowserApplication DefaultLogMeInApplication
		{
			get
			{
				return AppConfig.ActionQueueSettings.DefaultLogMeInApplication;
			}
		}

		public bool DefaultOpenEmbedded
		{
			get
			{
				return AppConfig.ActionQueueSettings.DefaultOpenEmbedded;
			}
		}

		public VNCType DefaultVNCApplication
		{
			get
			{
				return AppConfig.ActionQueueSettings.DefaultVNCApplication;
			}
		}

		public VNCSelectDisplayMode DefaultVNCSelectDisplayMode
		{
			get
			{
				return AppConfig.ActionQueueSettings.DefaultVNCSelectDisplayMode;
			}
		}

		public WebBrowserApplication DefaultWebBrowserApplication
		{
			get
			{
				return AppConfig.ActionQueueSettings.DefaultWebBrowserApplication;
			}
		}

		public bool DisableAppleScript
		{
			get
			{
				return AppConfig.ActionQueueSettings.DisableAppleScript;
			}
		}

		public bool DisableExecuteTypingMacroBalloon
		{
			get
			{
				return AppConfig.ActionQueueSettings.DisableExecuteTypingMacroBalloon;
			}
		}

		public bool DisableFooterMac
		{
			get
			{
				return AppConfig.ActionQueueSettings.DisableFooterMac;
			}
		}

		/// <summary>
		/// Settable, unlike most neighbours; a caller that sets it changes the shared settings for
		/// every other reader as well.
		/// </summary>
		public bool DisableMultiThreadLoading
		{
			get
			{
				return AppConfig.ActionQueueSettings.DisableMultiThreadLoading;
			}
			set
			{
				AppConfig.ActionQueueSettings.DisableMultiThreadLoading = value;
			}
		}

		public bool DisableRibbonMac
		{
			get
			{
				return AppConfig.ActionQueueSettings.DisableRibbonMac;
			}
		}

		public RDPEngineMac EngineMac
		{
			get
			{
				return AppConfig.ActionQueueSettings.EngineMac;
			}
		}

		public bool EnsurePasswordVaultManagerPresent
		{
			get
			{
				return AppConfig.ActionQueueSettings.EnsurePasswordVaultManagerPresent;
			}
		}

		public FreeRDPCodecLevel FreeRDPCodecLevel
		{
			get
			{
				return AppConfig.ActionQueueSettings.FreeRDPCodecLevel;
			}
		}

		public FreeRDPGatewayTransport FreeRDPGatewayTransport
		{
			get
			{
				return AppConfig.ActionQueueSettings.FreeRDPGatewayTransport;
			}
		}

		public string GoogleAuthenticatorAccountNameOverride
		{
			get
			{
				return AppConfig.ActionQueueSettings.GoogleAuthenticatorAccountNameOverride;
			}
		}

		public int KeePassDelay
		{
			get
			{
				return AppConfig.ActionQueueSettings.KeePassDelay;
			}
		}

		public int LogMeInProcessTime
		{
			get
			{
				return AppConfig.ActionQueueSettings.LogMeInProcessTime;
			}
		}

		public int MRUPasswordPatternMaxItem
		{
			get
			{
				return AppConfig.ActionQueueSettings.MRUPasswordPatternMaxItem;
			}
		}

		public int NotificationExpiringDays
		{
			get
			{
				return AppConfig.ActionQueueSettings.NotificationExpiringDays;
			}
		}

		/// <summary>
		/// Settable, while the related NotificationExpiringDays and
		/// NotificationExpiringWarrantyDays have only getters.
		/// </summary>
		public int NotificationExpiringPassportDays
		{
			get
			{
				return AppConfig.ActionQueueSettings.NotificationExpiringPassportDays;
			}
			set
			{
				AppConfig.ActionQueueSettings.NotificationExpiringPassportDays = value;
			}
		}

		public int NotificationExpiringSoftwareRenewalDays
		{
			get
			{
				return AppConfig.ActionQueueSettings.NotificationExpiringSoftwareRenewalDays;
			}
			set
			{
				AppConfig.ActionQueueSettings.NotificationExpiringSoftwareRenewalDays = value;
			}
		}

		public int NotificationExpiringWarrantyDays
		{
			get
			{
				return AppConfig.ActionQueueSettings.NotificationExpiringWarrantyDays;
			}
		}

		/// <summary>
		/// The facade name differs from the settings member it reads (OfflineSecurity), so search
		/// by the settings name when tracing uses.
		/// </summary>
		public OfflineSecurity OfflineSecurityMode
		{
			get
			{
				return AppConfig.ActionQueueSettings.OfflineSecurity;
			}
		}

		/// <summary>
		/// Hands out the whole settings object, letting callers read or write members that have no
		/// property of their own here.
		/// </summary>
		public ApplicationSettings Settings
		{
			get
			{
				return AppConfig.ActionQueueSettings;
			}
		}

		/// <summary>
		/// Maps to PingConnectionMethod on the settings object; both get and set go through it.
		/// </summary>
		public PingConnectionMethod PingMethod
		{
			get
			{
				return AppConfig.ActionQueueSettings.PingConnectionMethod;
			}
			set
			{
				AppConfig.ActionQueueSettings.PingConnectionMethod = value;
			}
		}

		public int PingTimeout
		{
			get
			{
				return AppConfig.ActionQueueSettings.PingTimeout;
			}
			set
			{
				AppConfig.ActionQueueSettings.PingTimeout = value;
			}
		}

		public string RDPApplicationPathOverride
		{
			get
			{
				return AppConfig.ActionQueueSettings.RDPApplicationPathOverride;
			}
		}

		public string RemoteToolsCustomProxyServerHost
		{
			get
			{
				return AppConfig.ActionQueueSettings.RemoteToolsCustomProxyServerHost;
			}
		}

		public int RemoteToolsCustomProxyServerPort
		{
			get
			{
				return AppConfig.ActionQueueSettings.RemoteToolsCustomProxyServerPort;
			}
		}

		public RemoteCommandMode RemoteToolsMode
		{
			get
			{
				return AppConfig.ActionQueueSettings.RemoteToolsMode;
			}
		}

		/// <summary>
		/// Reads the settings member named ScreenConnectVersion, not a member with this property's
		/// name.
		/// </summary>
		public ScreenConnectVersion ScreenConnectRelease
		{
			get
			{
				return AppConfig.ActionQueueSettings.ScreenConnectVersion;
			}
		}

		public HostValue SelectHostByOptionMac
		{
			get
			{
				return AppConfig.ActionQueueSettings.SelectHostByOptionMac;
			}
			set
			{
				AppConfig.ActionQueueSettings.SelectHostByOptionMac = value;
			}
		}

		/// <summary>
		/// Looked up by numeric id in the string table each time it is read; the value depends on
		/// that table, not on the settings object.
		/// </summary>
		public string LocalizedLabel
		{
			get
			{
				return StringTable.ReadString(540803);
			}
		}

		public int ServicesSearchTimeout
		{
			get
			{
				return AppConfig.ActionQueueSettings.ServicesSearchTimeout;
			}
		}

		public bool ShowTabsOnUndockedWindows
		{
			get
			{
				return AppConfig.ActionQueueSettings.ShowTabsOnUndockedWindows;
			}
		}

		public bool UseOpenGL
		{
			get
			{
				return AppConfig.ActionQueueSettings.UseOpenGL;
			}
		}

		public bool UseSecretServerLegacyInterface
		{
			get
			{
				return AppConfig.ActionQueueSettings.UseSecretServerLegacyInterface;
			}
		}

		public bool VNCUseOpenGL
		{
			get
			{
				return AppConfig.ActionQueueSettings.VNCUseOpenGL;
			}
		}

		/// <summary>
		/// Delegates the whole decision to the settings object; this class adds no level logic.
		/// </summary>
		public bool IsDebugEnabled(DebugLevel level)
		{
			return AppConfig.ActionQueueSettings.IsDebugLevelEnabled(level);
		}

		/// <summary>
		/// Because every property reads through AppConfig on each access, any read after this call
		/// returns whatever the reload leaves in ActionQueueSettings, without creating a new
		/// facade.
		/// </summary>
		public void RefreshOptions()
		{
			AppConfig.ReloadSettings();
		}
	}
}
