using System;
using Daldevel.Utils;
using Microsoft.Win32;

namespace App.Connections
{
    /// <summary>
    /// Manages the application lock and its stamps.
    /// </summary>
    internal static class LockManager
	{
		public static string Token;

		private static bool? _hasStamp;
		private static bool? _stampMatches;
		private static bool _isUnlocking;
		private static string _duoKey;
		private static string _googleAuthKey;
		private static string _referenceStamp;
		private static bool _isChallenging;
		private static string _yubikeyKey;

		static LockManager()
		{
			CheckApplicationLogon = true;
			_yubikeyKey = string.Empty;
			// These are static events, so the handlers stay registered until UnhookSystemEvents is
			// called.
			SystemEvents.SessionSwitch += HandleSessionSwitch;
			SystemEvents.PowerModeChanged += PowerModeChangedHandler;
		}

		/// <summary>
		/// Gets the stamp stored in the first data source.
		/// </summary>
		public static string StoredStamp { get { string res; CurrentAuthenticationInternal(out res); return string.IsNullOrEmpty(res) ? string.Empty : res; } }

		/// <summary>
		/// Gets a value indicating whether a logon is required to unlock.
		/// </summary>
		public static bool RequiresLogon { get { return LockAllowed || HasStamp || HasYubikeyConfigured || HasGoogleAuthConfigured || TwoFactorConfigured; } }

		/// <summary>
		/// Lets us know if we currently have a stamp.
		/// </summary>
		public static bool HasStamp { get { if (_hasStamp == null) { string res; CurrentAuthenticationInternal(out res); _hasStamp = !string.IsNullOrEmpty(res); } return _hasStamp == true; } }

		public static bool LockAllowed { get { return ConnectionHelper.CurrentDataSource == null ? false : AppSettings.CurrentDataSource.AllowLock; } }

		public static bool TwoFactorConfigured { get { return ConnectionHelper.CurrentDataSource == null ? false : AppSettings.CurrentDataSource.TwoFactorInfo.IsConfigured; } }

		/// <summary>
		/// Lets us know if we have Duo as 2sa
		/// </summary>
		public static bool HasDuoConfigured { get { return AppConfig.ActionQueueSettings.DataSources.Length == 0 ? false : !string.IsNullOrEmpty(AppConfig.ActionQueueSettings.DataSources[0].Duo); } }

		/// <summary>
		/// Lets us know if we have Google Authenticator as 2sa
		/// </summary>
		public static bool HasGoogleAuthConfigured { get { return AppConfig.ActionQueueSettings.DataSources.Length == 0 ? false : !string.IsNullOrEmpty(AppConfig.ActionQueueSettings.DataSources[0].GoogleAuthenticator); } }

		/// <summary>
		/// Gets a value indicating whether the stored stamp matches the reference stamp.
		/// </summary>
		public static bool StampMatches { get { if (!HasStamp) return false; if (_stampMatches == null) { string code; CurrentAuthenticationInternal(out code); _stampMatches = MatchesStamp(code); } return _stampMatches == true; } }

		/// <summary>
		/// Lets us know if we're in yubikey mode
		/// </summary>
		public static bool HasYubikeyConfigured { get { return AppConfig.ActionQueueSettings.DataSources.Length == 0 ? false : !string.IsNullOrEmpty(AppConfig.ActionQueueSettings.DataSources[0].Yubikey); } }

		/// <summary>
		/// Gets or sets whether the application logon is checked on unlock.
		/// </summary>
		public static bool CheckApplicationLogon { get; set; }

		/// <summary>
		/// Sets or gets the Duo key
		/// </summary>
		public static string DuoKey
		{
			get { return _duoKey; }
			set
			{
				_duoKey = value;

				// also store it in there
				foreach (var src in AppConfig.ActionQueueSettings.DataSources)
					src.Duo = value;
			}                
		}

		/// <summary>
		/// Sets or gets the Google Authenticator key
		/// </summary>
		public static string GoogleAuthKey
		{
			get { return _googleAuthKey; }
			set
			{
				_googleAuthKey = value;

				// also store it in there
				foreach (var src in AppConfig.ActionQueueSettings.DataSources)
					src.GoogleAuthenticator = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the application is locked.
		/// </summary>
		public static bool IsLocked { get; set; }

		/// <summary>
		/// Gets a value indicating whether locking is enabled in the registry.
		/// </summary>
		public static bool IsLockEnabled
		{
			get
			{
				try
				{
					var i = RegistryUtils.GetIntegerValue(Registry.CurrentUser, ApplicationHost.Application.RegistryRoot, StringTable.ReadString(29113));
					// A missing value, a value of zero or less, or any exception while reading
					// counts as disabled.
					return i != null && i.Value > 0;
				}
				catch { }
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the version stamp.
		/// </summary>
		public static string VersionStamp { get; set; }

		/// <summary>
		/// Gets or sets the yubikey.
		/// </summary>
		public static string YubikeyKey { get { return _yubikeyKey; } set { _yubikeyKey = value; foreach (var src in AppConfig.ActionQueueSettings.DataSources) src.Yubikey = value; } }

		/// <summary>
		/// Computed on first use and cached for the life of the process. Nothing in this class
		/// resets it.
		/// </summary>
		private static string ReferenceStamp { get { if (_referenceStamp == null) _referenceStamp = SecurityContext.ComputeHash2(StringTable.ReadString(29134)); return _referenceStamp; } }

        /// <summary>
        /// Asks for the configured second factors and the password challenge.
        /// </summary>
        /// <returns>True if the logon succeeded, false otherwise</returns>
        public static bool ValidateLogon()
        {
            if (CheckApplicationLogon)
			{
		        // Checked in order: Yubikey, then Google Authenticator, then the password. The
		        // first failure returns and leaves IsLocked unchanged.
		        if (!((ITwoFactorDescriptor)TwoFactorRegistry.YubikeyDescriptor).Ask()) return false;
				if (!((ITwoFactorDescriptor)TwoFactorRegistry.GoogleAuthenticatorDescriptor).Ask()) return false;
				if (!ShowPasswordChallenge()) return false;
			}

			// Reached only when all checks passed or CheckApplicationLogon is off.
			IsLocked = false;
            return true;
		}

		public static void RefreshStamp()
		{
			// The cached flags are cleared only when locking is enabled and no stamp is stored. In
			// every other case HasStamp and StampMatches keep their earlier answers.
			if (IsLockEnabled && string.IsNullOrEmpty(StoredStamp))
			{
				_hasStamp = null;
				_stampMatches = null;
			}
		}

		public static void ClearStamps()
		{
			VersionStamp = string.Empty;

			foreach (var src in AppConfig.ActionQueueSettings.DataSources)
				src.VersionStamp = string.Empty;

			_hasStamp = null;
			_stampMatches = null;
		}

        /// <summary>
        /// Checks to see if we're unlocked or tries to unlock.
        /// </summary>
        /// <returns>True if the connection can happen, false otherwise</returns>
        public static bool TryUnlock()
        {
            // Nothing to do when not locked and the lock is not forced.
            if (!IsLocked && !AppSettings.ForceLock) return true;
            // Re-entrancy guard: a second call made while an unlock is in progress is refused
            // rather than opening another prompt. The finally block clears the flag on every exit
            // path.
            if (_isUnlocking) return false;
            _isUnlocking = true;

            try
            {
                bool ok = ValidateLogon();
                if (!ok)
                {
                    return false;
                }

                if(AppSettings.CurrentDataSource != null)
                {
                    if (AppSettings.CurrentDataSource.IsLocked)
                    {
                        // A refused data source password locks the application again. IsLocked was
                        // cleared by ValidateLogon, so Lock does not return early.
                        if (!ConnectionHelper.CurrentDataSource.AskPassword())
                        {
                            Lock(true);

                            return false;
                        }
                    }
                }

                return true;        
            }
            finally
            {
                _isUnlocking = false;
            }

        }

		/// <summary>
		/// Checks the two factor authentication of the current data source.
		/// </summary>
		/// <returns>true if no check is needed or the check succeeded</returns>
		public static bool CheckTwoFactor()
		{
			if (!AppSettings.CurrentDataSource.TwoFactorEnabled)
				return true;

			return ConnectionHelper.CurrentDataSource.ValidateTwoFactor();
		}

		public static void RefreshStampAgain()
		{
			RefreshStamp();
		}

		public static bool MatchesStamp(string stamp)
		{
			// An empty stamp never matches, even if the reference stamp is also empty.
			if (string.IsNullOrEmpty(stamp) || string.IsNullOrEmpty(ReferenceStamp))
				return false;

			return stamp == ReferenceStamp;
		}

		public static void Lock(bool force)
		{
			// Does nothing when no logon is required, so a lock can always be undone. Does nothing
			// when already locked, so the dialogs are not closed twice.
			if (!RequiresLogon || IsLocked)
				return;

			IsLocked = true;
			if (ConnectionHelper.CurrentDataSource != null)
			{
				ConnectionHelper.CurrentDataSource.UserCancelled = false;
				ConnectionHelper.CurrentDataSource.Lock();
			}
			AppServices.Dialogs.CloseAll();
		}

        /// <summary>
        /// Stores the hash of the given value as the version stamp.
        /// </summary>
        public static void SetStamp(string value)
		{
			VersionStamp = SecurityContext.ComputeHash2(value);
			// Only the first data source gets the stamp, because the stamp is read only from the
			// first one.
			if (AppConfig.ActionQueueSettings.DataSources.Length > 0)
				AppConfig.ActionQueueSettings.DataSources[0].VersionStamp = VersionStamp;
			AppConfig.Save(false);
			// The stamp has just changed, so the cached flags are cleared and recomputed on next
			// read.
			_hasStamp = null;
			_stampMatches = null;
		}

		public static void UnhookSystemEvents()
		{
			SystemEvents.SessionSwitch -= HandleSessionSwitch;
			SystemEvents.PowerModeChanged -= PowerModeChangedHandler;
		}

		public static bool IsStampCurrent(string value)
		{
			value = SecurityContext.ComputeHash2(value);
			string code;
			CurrentAuthenticationInternal(out code);
			// Null and empty are treated as the same value on both sides.
			return StringUtils.NullToEmpty(value) == StringUtils.NullToEmpty(code);
		}

		public static bool ValuesEqual(string first, string second)
		{
			return AppServices.Comparison.AreEqual(first, second);
		}

		private static void CurrentAuthenticationInternal(out string code)
		{
			code = string.Empty;

			if (AppConfig.ActionQueueSettings.DataSources.Length == 0)
				return;

			// Side effect: every read overwrites VersionStamp with the first data source's stamp.
			// StoredStamp, HasStamp, StampMatches and IsStampCurrent all go through here. With no
			// data sources, VersionStamp is left as it was and the code is empty.
			VersionStamp = AppConfig.ActionQueueSettings.DataSources[0].VersionStamp;

			if (string.IsNullOrEmpty(VersionStamp))
				return;

			code = VersionStamp;
		}

		private static void PowerModeChangedHandler(object sender, PowerModeChangedEventArgs e)
		{
			if (!RequiresLogon)
				return;

			// Only a suspend triggers the lock. A resume is ignored.
			if (AppConfig.ActionQueueSettings.AutoLockOnStandby && e.Mode == PowerModes.Suspend)
				Lock(true);
		}

		private static void HandleSessionSwitch(object sender, SessionSwitchEventArgs e)
		{
			if (!RequiresLogon)
				return;

			// Only a workstation lock triggers this. Other session switches are ignored.
			if (AppConfig.ActionQueueSettings.AutoLockOnWindowsLock && e.Reason == SessionSwitchReason.SessionLock)
				Lock(true);
		}

		/// <summary>
		/// Shows the password challenge.
		/// </summary>
		/// <returns>true if there is no stamp to check, false otherwise</returns>
		private static bool ShowPasswordChallenge()
		{
			string code;
			CurrentAuthenticationInternal(out code);

			// With no stored stamp there is nothing to check, so the challenge passes.
			if (string.IsNullOrEmpty(code))
				return true;

			// A nested challenge is denied instead of stacking a second prompt.
			if (_isChallenging)
				return false;

			_isChallenging = true;

			try
			{
				Daldevel.RemoteDesktopManager.Business.PasswordPromptResult result = AppServices.Dialogs.PromptForPassword(null, false);
				if (result != null && !result.Canceled && IsStampCurrent(result.Password))
					return true;

				// Cancelling, getting no result or entering a wrong password all leave the
				// application locked.
				IsLocked = true;

				return false;
			}
			finally
			{
				_isChallenging = false;
			}
		}
        internal enum LogonProvider
        {
            Default = 0, // LOGON32_PROVIDER_DEFAULT
            WinNT35 = 1, // LOGON32_PROVIDER_WINNT35
            WinNT40 = 2, // LOGON32_PROVIDER_WINNT40
            WinNT50 = 3  // LOGON32_PROVIDER_WINNT50
        };

        internal enum LogonType
        {
            Interactive = 2, // LOGON32_LOGON_INTERACTIVE
            Network = 3, // LOGON32_LOGON_NETWORK
            Batch = 4, // LOGON32_LOGON_BATCH
            Service = 5,// LOGON32_LOGON_SERVICE
            Unlock = 7,// LOGON32_LOGON_UNLOCK
            NetworkClearText = 8,// LOGON32_LOGON_NETWORK_CLEARTEXT
            NewCredentials = 9 // LOGON32_LOGON_NEW_CREDENTIALS
        };
	}
}
