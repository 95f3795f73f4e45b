using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Google Authenticator (or any TOTP application): a Base32 secret shared with the application,
	/// six-digit codes changing every 30 seconds.
	/// </summary>
	public class GoogleAuthenticatorDescriptor : ITwoFactorDescriptor
	{
		/// <summary>
		/// Account name shown by the authenticator application when none is given.
		/// </summary>
		public static string DefaultAccountName
		{
			get { return "RemoteDesktopManager"; }
		}

		public TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.GoogleAuthenticator; }
		}

		public string Name
		{
			get { return "Google Authenticator"; }
		}

		/// <summary>
		/// The secret must be Base32 text of at least 80 bits.
		/// </summary>
		public bool IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource)
		{
			if (twoFactorInfo == null || string.IsNullOrEmpty(twoFactorInfo.Key))
			{
				return false;
			}

			try
			{
				return OtpTools.FromBase32(twoFactorInfo.Key).Length >= 10;
			}
			catch (System.FormatException)
			{
				return false;
			}
		}

		/// <summary>
		/// Asks the code of the authenticator set up to unlock the application and checks it (one step of drift allowed).
		/// </summary>
		public bool Ask()
		{
			string secret = GetLockSecret();
			if (string.IsNullOrEmpty(secret))
			{
				return true;
			}

			TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
			twoFactorInfo.AccountName = DefaultAccountName;
			twoFactorInfo.AuthenticationType = AuthenticationType;
			twoFactorInfo.IsConfigured = true;

			TwoFactorPromptResult result = AppServices.Dialogs.ShowTwoFactorPrompt(twoFactorInfo, false, true, true);
			if (result == null || result.Canceled)
			{
				return false;
			}

			return OtpTools.VerifyTotp(secret, result.ValidationCode, OtpTools.DefaultTimeStep, 1);
		}

		private static string GetLockSecret()
		{
			if (!string.IsNullOrEmpty(LockManager.GoogleAuthKey))
			{
				return LockManager.GoogleAuthKey;
			}

			if (!LockManager.HasGoogleAuthConfigured)
			{
				return null;
			}

			return AppConfig.ActionQueueSettings.DataSources[0].GoogleAuthenticator;
		}
	}
}
