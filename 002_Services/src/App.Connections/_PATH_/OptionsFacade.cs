using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	public class OptionsFacade : OptionsBase, INamed
	{
		public bool ARDUseOpenGL
		{
			get
			{
				return AppConfig.Settings.ARDUseOpenGL;
			}
		}

		public bool AllowTabArrangement
		{
			get
			{
				return AppConfig.Settings.AllowTabArrangement;
			}
		}

		public bool AllowTabUndocking
		{
			get
			{
				return AppConfig.Settings.AllowTabUndocking;
			}
		}

		public bool CheckForUpdateIncludeBeta
		{
			get
			{
				return AppConfig.Settings.CheckForUpdateIncludeBeta;
			}
		}

		public AutoUpdateType CheckForUpdateType
		{
			get
			{
				return AppConfig.Settings.CheckForUpdateType;
			}
		}

		public int CommandLineCodePage
		{
			get
			{
				return AppConfig.Settings.CommandLineCodePage;
			}
		}

		public string[] ConnectionStatusReportSelectedStatusIDs
		{
			get
			{
				return AppConfig.Settings.ConnectionStatusReportSelectedStatusIDs;
			}
			set
			{
				AppConfig.Settings.ConnectionStatusReportSelectedStatusIDs = value;
			}
		}

		public CloneOptions CopyOptionParameters
		{
			get
			{
				return AppConfig.Settings.CopyOptionParameters;
			}
			set
			{
				AppConfig.Settings.CopyOptionParameters = value;
			}
		}

		public bool CopyOptionResolveVariables
		{
			get
			{
				return AppConfig.Settings.CopyOptionResolveVariables;
			}
			set
			{
				AppConfig.Settings.CopyOptionResolveVariables = value;
			}
		}

		public FtpApplication DefaultFtpApplication
		{
			get
			{
				return AppConfig.Settings.DefaultFtpApplication;
			}
		}

		public WebBrowserApplication DefaultLogMeInApplication
		{
			get
			{
				return AppConfig.Settings.DefaultLogMeInApplication;
			}
		}

		public bool DefaultOpenEmbedded
		{
			get
			{
				return AppConfig.Settings.DefaultOpenEmbedded;
			}
		}

		public VNCType DefaultVNCApplication
		{
			get
			{
				return AppConfig.Settings.DefaultVNCApplication;
			}
		}

		public VNCSelectDisplayMode DefaultVNCSelectDisplayMode
		{
			get
			{
				return AppConfig.Settings.DefaultVNCSelectDisplayMode;
			}
		}

		public WebBrowserApplication DefaultWebBrowserApplication
		{
			get
			{
				return AppConfig.Settings.DefaultWebBrowserApplication;
			}
		}

		public bool DisableAppleScript
		{
			get
			{
				return AppConfig.Settings.DisableAppleScript;
			}
		}

		public bool DisableExecuteTypingMacroBalloon
		{
			get
			{
				return AppConfig.Settings.DisableExecuteTypingMacroBalloon;
			}
		}

		public bool DisableFooterMac
		{
			get
			{
				return AppConfig.Settings.DisableFooterMac;
			}
		}

		public bool DisableMultiThreadLoading
		{
			get
			{
				return AppConfig.Settings.DisableMultiThreadLoading;
			}
			set
			{
				AppConfig.Settings.DisableMultiThreadLoading = value;
			}
		}

		public bool DisableRibbonMac
		{
			get
			{
				return AppConfig.Settings.DisableRibbonMac;
			}
		}

		public RDPEngineMac EngineMac
		{
			get
			{
				return AppConfig.Settings.EngineMac;
			}
		}

		public bool EnsurePasswordVaultManagerPresent
		{
			get
			{
				return AppConfig.Settings.EnsurePasswordVaultManagerPresent;
			}
		}

		public FreeRDPCodecLevel FreeRDPCodecLevel
		{
			get
			{
				return AppConfig.Settings.FreeRDPCodecLevel;
			}
		}

		public FreeRDPGatewayTransport FreeRDPGatewayTransport
		{
			get
			{
				return AppConfig.Settings.FreeRDPGatewayTransport;
			}
		}

		public string GoogleAuthenticatorAccountNameOverride
		{
			get
			{
				return AppConfig.Settings.GoogleAuthenticatorAccountNameOverride;
			}
		}

		public int KeePassDelay
		{
			get
			{
				return AppConfig.Settings.KeePassDelay;
			}
		}

		public int LogMeInProcessTime
		{
			get
			{
				return AppConfig.Settings.LogMeInProcessTime;
			}
		}

		public int MRUPasswordPatternMaxItem
		{
			get
			{
				return AppConfig.Settings.MRUPasswordPatternMaxItem;
			}
		}

		public int NotificationExpiringDays
		{
			get
			{
				return AppConfig.Settings.NotificationExpiringDays;
			}
		}

		public int NotificationExpiringPassportDays
		{
			get
			{
				return AppConfig.Settings.NotificationExpiringPassportDays;
			}
			set
			{
				AppConfig.Settings.NotificationExpiringPassportDays = value;
			}
		}

		public int NotificationExpiringSoftwareRenewalDays
		{
			get
			{
				return AppConfig.Settings.NotificationExpiringSoftwareRenewalDays;
			}
			set
			{
				AppConfig.Settings.NotificationExpiringSoftwareRenewalDays = value;
			}
		}

		public int NotificationExpiringWarrantyDays
		{
			get
			{
				return AppConfig.Settings.NotificationExpiringWarrantyDays;
			}
		}

		public OfflineSecurity OfflineSecurityMode
		{
			get
			{
				return AppConfig.Settings.OfflineSecurity;
			}
		}

		public ApplicationSettings Settings
		{
			get
			{
				return AppConfig.Settings;
			}
		}

		public PingConnectionMethod PingMethod
		{
			get
			{
				return AppConfig.Settings.PingConnectionMethod;
			}
			set
			{
				AppConfig.Settings.PingConnectionMethod = value;
			}
		}

		public int PingTimeout
		{
			get
			{
				return AppConfig.Settings.PingTimeout;
			}
			set
			{
				AppConfig.Settings.PingTimeout = value;
			}
		}

		public string RDPApplicationPathOverride
		{
			get
			{
				return AppConfig.Settings.RDPApplicationPathOverride;
			}
		}

		public string RemoteToolsCustomProxyServerHost
		{
			get
			{
				return AppConfig.Settings.RemoteToolsCustomProxyServerHost;
			}
		}

		public int RemoteToolsCustomProxyServerPort
		{
			get
			{
				return AppConfig.Settings.RemoteToolsCustomProxyServerPort;
			}
		}

		public RemoteCommandMode RemoteToolsMode
		{
			get
			{
				return AppConfig.Settings.RemoteToolsMode;
			}
		}

		public ScreenConnectVersion ScreenConnectRelease
		{
			get
			{
				return AppConfig.Settings.ScreenConnectVersion;
			}
		}

		public HostValue SelectHostByOptionMac
		{
			get
			{
				return AppConfig.MacSettings.SelectHostByOptionMac;
			}
			set
			{
				AppConfig.MacSettings.SelectHostByOptionMac = value;
			}
		}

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
				return AppConfig.Settings.ServicesSearchTimeout;
			}
		}

		public bool ShowTabsOnUndockedWindows
		{
			get
			{
				return AppConfig.Settings.ShowTabsOnUndockedWindows;
			}
		}

		public bool UseOpenGL
		{
			get
			{
				return AppConfig.Settings.UseOpenGL;
			}
		}

		public bool UseSecretServerLegacyInterface
		{
			get
			{
				return AppConfig.Settings.UseSecretServerLegacyInterface;
			}
		}

		public bool VNCUseOpenGL
		{
			get
			{
				return AppConfig.Settings.VNCUseOpenGL;
			}
		}

		public bool IsDebugEnabled(DebugLevel level)
		{
			return AppConfig.Settings.IsDebugEnabled(level);
		}

		public void RefreshOptions()
		{
			AppConfig.RefreshOptions(false);
		}
	}
}
