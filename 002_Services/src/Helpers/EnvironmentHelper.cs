namespace App.Connections
{
	using System;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.Utils;
	using MonoMac.Foundation;

    /// <summary>
    /// Converts Remote Desktop Manager settings to and from API switch values, and reads the
    /// version of the default application.
    /// </summary>
    internal static class EnvironmentHelper
	{
		#region Constants
        public static readonly int DefaultClearCredentialsDelay = 120;
		#endregion

		#region Static Constructor

        static EnvironmentHelper()
		{
			// Stays -1 until ResetClearCredentialsDelay runs, which sets it to
			// DefaultClearCredentialsDelay (120).
			ClearCredentialsDelay = -1;
		}

		#endregion

		#region Properties

        #region The delay before credentials are cleared
		public static int ClearCredentialsDelay { get; private set; }
		#endregion

		public static bool IsMacOsVersionSixOrLater
		{
			get
			{
				// If SettingsFilePath is not an existing directory, this returns false without
				// logging.
				if (!Directory.Exists(SettingsFilePath))
				{
					return false;
				}
				// The dictionary is read from a file under SettingsFilePath; a null result is
				// logged and treated as not version six.
				NSDictionary dictionary = NSDictionary.FromFile(SettingsFilePath + StringTable.ReadString(534266));
				if (dictionary == null)
				{
					AppServices.ErrorLogger.Log(StringTable.ReadString(534307));
					return false;
				}
				NSObject key;
				if (!dictionary.TryGetValue(new NSString(StringTable.ReadString(534412)), out key))
				{
					AppServices.ErrorLogger.Log(StringTable.ReadString(534443));
					return false;
				}
				// A value that is not in version form makes Version.Parse throw instead of
				// returning false. For example, "6.0" has Major 6 and gives true, while "5.1.2"
				// gives false.
				Version version = Version.Parse(key.ToString());
				return version.Major >= 6;
			}
		}

		/// <summary>
		/// Gets the path of the default application.
		/// </summary>
		/// <value>The path of the default application.</value>
		public static string SettingsFilePath
		{
			get
			{
				// This is recomputed on every access, and CheckFileNames must have at least one
				// entry.
				string text = ApplicationLocator.GetInstallationPath(RemoteAppCatalog.DefaultApplication.Name, true, true, false);
				return Path.Combine(text, RemoteAppCatalog.DefaultApplication.CheckFileNames[0]);
			}
		}

		/// <summary>
		/// Gets the product version of the default application.
		/// </summary>
		/// <value>The product version of the default application.</value>
		public static string SettingsFileVersion
		{
			get
			{
				// Unlike IsMacOsVersionSixOrLater, every failure here returns an empty string
				// without logging, and the value is returned unparsed.
				if (!Directory.Exists(SettingsFilePath))
				{
					return string.Empty;
				}
				NSDictionary dictionary = NSDictionary.FromFile(SettingsFilePath + StringTable.ReadString(534266));
				NSObject key;
				if (dictionary == null || !dictionary.TryGetValue(new NSString(StringTable.ReadString(534412)), out key))
				{
					return string.Empty;
				}
				return key.ToString();
			}
		}
		
		#endregion

		/// <summary>
		/// Returns the normalized value with its prefix, or the value itself when it is empty
		/// </summary>
		public static string BuildUrlPath(string value)
		{
			// Null stays null and empty stays empty; the prefix is only added to a non-empty
			// value.
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			return StringTable.ReadString(534542) + PathUtils.Normalize(value);
		}

		#region Functions

		#region Clear credentials delay
		public static void ResetClearCredentialsDelay()
		{
			ClearCredentialsDelay = DefaultClearCredentialsDelay;
		}
		#endregion

		/// <summary>
		/// Converts the API switch value representing AuthLevel to a Remote Desktop Manager AuthentificationLevel
		/// </summary>
		public static AuthentificationLevel ParseAuthentificationLevel(uint level)
		{
			// Any value other than 1 or 2, including 0, maps to Level0. ToAuthentificationCode
			// reverses this for 0 to 2.
			switch (level)
			{
				case 1u:
					return AuthentificationLevel.Level1;
				case 2u:
					return AuthentificationLevel.Level2;
				default:
					return AuthentificationLevel.Level0;
			}
		}

		/// <summary>
		/// Converts the Remote Desktop Manager AuthentificationLevel to a string representing the API switch value
		/// </summary>
		public static string FormatAuthentificationLevel(AuthentificationLevel level)
		{
			return ToAuthentificationCode(level).ToString();
		}

		/// <summary>
		/// Converts the Remote Desktop Manager AuthentificationLevel to an integer representing the API switch value
		/// </summary>
		public static uint ToAuthentificationCode(AuthentificationLevel level)
		{
			switch (level)
			{
				case AuthentificationLevel.Level0:
					return 0u;
				case AuthentificationLevel.Level1:
					return 1u;
				case AuthentificationLevel.Level2:
					return 2u;
				default:
					return 0u;
			}
		}

		/// <summary>
		/// Converts the Remote Desktop Manager DefaultBoolean value to a string representing the API switch value
		/// </summary>
		public static string FormatDefaultBoolean(DefaultBoolean value)
		{
			// Any value other than True, including an unset default, gives the same string as
			// false.
			if(value == DefaultBoolean.True)
			{
				return StringTable.ReadString(64111);
			}
			return StringTable.ReadString(534559);
		}

		/// <summary>
		/// Converts a Remote Desktop Manager boolean value to a string representing the API switch value
		/// </summary>
		public static string FormatBoolean(bool value)
		{
			if(value)
			{
				return StringTable.ReadString(64111);
			}
			return StringTable.ReadString(534559);
		}

		/// <summary>
		/// Converts the ScreenColor value to an integer representing the API switch value
		/// </summary>
		public static int ScreenColorToBitsPerPixel(ScreenColor screenColor)
		{
			// An unknown color depth falls back to 24, the same as color24bit.
			switch (screenColor)
			{
				case ScreenColor.color8bit:
					return 8;
				case ScreenColor.color15bit:
					return 15;
				case ScreenColor.color16bit:
					return 16;
				case ScreenColor.color24bit:
					return 24;
				case ScreenColor.color32bit:
					return 32;
				default:
					return 24;
			}
		}

		/// <summary>
		/// Converts the ScreenColor value to a string representing the API switch value
		/// </summary>
		public static string FormatScreenColor(ScreenColor screenColor)
		{
			return ScreenColorToBitsPerPixel(screenColor).ToString();
		}

		#region Enum to integer conversions
		public static int ToInteger(RDPNetworkConnectionType value)
		{
			// These casts expose the enum's underlying numbers, so renumbering an enum member
			// changes the value sent to the API.
			return (int) value;
		}
		public static int ToInteger(RDPGatewayCredentialsSource value)
		{
			return (int) value;
		}
		public static int ToInteger(RDPGatewayUsageMethod value)
		{
			return (int) value;
		}
		public static int ToInteger(RDPVideoPlaybackMode value)
		{
			return (int) value;
		}
	    public static int ToInteger(RDPGatewayProfileUsageMethod value) 
        {
	        return (int) value;
	    }
        #endregion

		/// <summary>
		/// Converts the KeyboardHook value to an integer representing the API switch value
		/// </summary>
		public static int ConvertKeyboardHookToInt(KeyboardHook hook)
		{
			// For the keyboard hook, the 3 Remote Desktop Manager options exactly match the 3 API values.

			switch (hook)
			{
				// The default branch covers InLocalComputerWhileConnected and any unlisted value.
				case KeyboardHook.InLocalComputer:
					return (int) KeyboardHook.InLocalComputer;
				case KeyboardHook.InRemoteComputer:
					return (int) KeyboardHook.InRemoteComputer;
				default:
					return (int) KeyboardHook.InLocalComputerWhileConnected;
			}
		}

		/// <summary>
		/// Converts the KeyboardHook value to a string representing the API switch value
		/// </summary>
		public static string FormatKeyboardHook(KeyboardHook hook)
		{
			return ConvertKeyboardHookToInt(hook).ToString();
		}
		
		/// <summary>
		/// Get the Keyboard Layout of the regional languages as a DataTable and populates it with the ID and the local language name
		/// </summary>
		public static SchemaDataTable BuildKeyboardLayoutTable()
		{
			SchemaDataTable dataTable = new SchemaDataTable();
			dataTable.Columns.Add(StringTable.ReadString(534562), typeof(string));
			dataTable.Columns.Add(StringTable.ReadString(31100), typeof(string));
			dataTable.Columns.Add(StringTable.ReadString(534583), typeof(string));

			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

			foreach (CultureInfo cultureInfo in cultures)
			{
				// The key column must be formatted exactly as in GetCultureByKeyboardLayoutId,
				// left-padded to at least eight characters, or GetKeyboardLayoutId and
				// GetKeyboardLayoutName will not find a match.
				dataTable.Rows.Add(
					cultureInfo.KeyboardLayoutId.ToString(StringTable.ReadString(534598)).PadLeft(
						8, StringTable.ReadString(534559).ToCharArray()[0]),
					cultureInfo.DisplayName,
					cultureInfo.Name);
			}

			return dataTable;
		}

		/// <summary>
		/// Returns the Keyboard layout Id used by the API based on the layout key passed in parameter
		/// </summary>
		public static int GetKeyboardLayoutId(string layoutKey)
		{
			// An empty or unmatched key gives the invariant culture's layout id.
			return GetCultureByKeyboardLayoutId(layoutKey).KeyboardLayoutId;
		}

		/// <summary>
		/// Gets the local name of the keyboard layout associated with this culture
		/// </summary>
		public static string GetKeyboardLayoutName(string layoutKey)
		{
			return GetCultureByKeyboardLayoutId(layoutKey).DisplayName;
		}

		/// <summary>
		/// Returns an empty string
		/// </summary>
		public static string GetEmptyString()
		{
			string result = string.Empty;
			return result;
		}

		/// <summary>
		/// Converts a integer representing an API switch value into a SoundHook
		/// </summary>
		public static SoundHook ParseSoundHook(int value)
		{
			// This is the inverse of SoundHookToInt; any value other than 1 or 2 becomes
			// LeaveHere.
			switch (value)
			{
				case 1:
					return SoundHook.LeaveHereIgnoreSound;
				case 2:
					return SoundHook.BringToRemote;
				default:
					return SoundHook.LeaveHere;
			}
		}

		/// <summary>
		/// Converts a SoundHook into an integer representing the API switch value
		/// </summary>
		public static int SoundHookToInt(SoundHook hook)
		{
			switch (hook)
			{
				case SoundHook.LeaveHere:
					return 0;
				case SoundHook.LeaveHereIgnoreSound:
					return 1;
				case SoundHook.BringToRemote:
					return 2;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Converts a SoundHook into a string representing the API switch value
		/// </summary>
		public static string FormatSoundHook(SoundHook hook)
		{
			return SoundHookToInt(hook).ToString();
		}

		/// <summary>
		/// Gets the saved window position and size of the connection
		/// </summary>
		public static string GetWindowPosition(Connection connection, OpenConnectionMode openMode)
		{
			return connection.RDP.Winposstr;
		}

		/// <summary>
		/// Copies the gateway settings of the Active Directory connection with the given id onto the connection
		/// </summary>
		public static void CopyGatewaySettings(Connection target, string sourceId)
		{
		    // Nothing is copied when there is no source id or the target has no RDP settings.
		    if (string.IsNullOrEmpty(sourceId) || target.RDP == null)
            {
		        return;
		    }
			Connection connection = ConnectionHelper.FindConnectionById(sourceId);
			// Only Active Directory entries are used as a source; any other type is silently
			// ignored.
			if (connection == null || connection.ConnectionType != ConnectionType.ActiveDirectory)
			{
				return;
			}
			// Values are read from the result of CloneConnection, not from the entry found by id.
			connection = AppServices.UiState.CloneConnection(connection, true, false, false);
			// Gateway fields are overwritten unconditionally, even with empty values from the
			// source.
			target.RDP.GatewayCredentialConnectionID = connection.RDP.GatewayCredentialConnectionID;
			target.RDP.GatewayCredentialsSource = connection.RDP.GatewayCredentialsSource;
			target.RDP.GatewayDomain = connection.RDP.GatewayDomain;
			target.RDP.GatewayHostname = connection.RDP.GatewayHostname;
			target.RDP.GatewayPassword = connection.RDP.GatewayPassword;
			target.RDP.GatewayPersonalConnectionID = connection.RDP.GatewayPersonalConnectionID;
		    target.RDP.GatewayProfileUsageMethod = connection.RDP.GatewayProfileUsageMethod;
			target.RDP.GatewayUsageMethod = connection.RDP.GatewayUsageMethod;
			target.RDP.GatewayUserName = connection.RDP.GatewayUserName;
			target.RDP.PingForGateway = connection.RDP.PingForGateway;
            // These three only fill gaps: a flag that is already true or a non-empty string on the
            // target is kept.
            if(!target.RDP.UseRedirectionServerName)
				target.RDP.UseRedirectionServerName = connection.RDP.UseRedirectionServerName;
            if(String.IsNullOrEmpty(target.RDP.LoadBalanceInfo))
				target.RDP.LoadBalanceInfo = connection.RDP.LoadBalanceInfo;
            if(String.IsNullOrEmpty(target.RDP.WorkspaceId))
				target.RDP.WorkspaceId = connection.RDP.WorkspaceId;
		}

		/// <summary>
		/// Convert a Remote Desktop Manager RDP Client spec to a Core ClientSpec
		/// </summary>
		public static Core.ClientSpec ToClientSpec(RDPClientSpec clientSpec)
		{
			// Only ClientSpec7 and ClientSpec8 are mapped explicitly; anything else becomes RDC6.
			switch (clientSpec)
			{
				case RDPClientSpec.ClientSpec7:
					return Core.ClientSpec.RDC7;
				case RDPClientSpec.ClientSpec8:
					return Core.ClientSpec.RDC8;
				default:
					return Core.ClientSpec.RDC6;
			}
		}
		#endregion

		/// <summary>
		/// Get a CultureInfo based on a keyboard layout ID
		/// </summary>
		private static CultureInfo GetCultureByKeyboardLayoutId(string layoutKey)
		{
			// An empty key and a key that matches no culture both give the invariant culture.
			if(string.IsNullOrEmpty(layoutKey))
			{
				return CultureInfo.InvariantCulture;
			}
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

			// Cultures are scanned in full on every call, and the first culture whose formatted id
			// matches is returned.
			foreach (CultureInfo cultureInfo in cultures)
			{
				if (cultureInfo.KeyboardLayoutId.ToString(StringTable.ReadString(534598)).PadLeft(
						8, StringTable.ReadString(534559).ToCharArray()[0]) == layoutKey)
				{
					return cultureInfo;
				}
			}
			return CultureInfo.InvariantCulture;
		}

		#region Nested type: ServerLogin
		/// <summary>
		/// Holds a server name and a user name
		/// </summary>
		public class ServerLogin
		{
            /// <summary>
            /// The backing fields are hidden from the debugger so that only the properties show.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] private string serverName;
			public string ServerName
			{
				get { return serverName; }
				set { serverName = value; }
			}

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] private string userName;
			public string UserName
			{
				get { return userName; }
				set { userName = value; }
			}
		}
		#endregion
    }
}
