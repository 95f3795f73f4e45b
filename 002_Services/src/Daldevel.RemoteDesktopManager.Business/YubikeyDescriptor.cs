using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Yubikey in OTP mode: the key types 32 to 64 modhex characters, the characters before the last 32
	/// being the public id of the key. The id is what is kept; the freshness of an OTP can only be
	/// checked by the Yubico validation service.
	/// </summary>
	public class YubikeyDescriptor : ITwoFactorDescriptor
	{
		private const string ModHexAlphabet = "cbdefghijklnrtuv";

		private const int OtpLength = 32;

		public TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.Yubikey; }
		}

		public string Name
		{
			get { return "Yubikey"; }
		}

		public bool IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource)
		{
			if (twoFactorInfo == null)
			{
				return false;
			}

			return !string.IsNullOrEmpty(GetPublicId(twoFactorInfo.Key));
		}

		/// <summary>
		/// Asks the Yubikey set up to unlock the application to type an OTP, and checks that it comes from that key.
		/// </summary>
		public bool Ask()
		{
			string keyId = GetPublicId(GetLockKey());
			if (string.IsNullOrEmpty(keyId))
			{
				return true;
			}

			TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
			twoFactorInfo.AuthenticationType = AuthenticationType;
			twoFactorInfo.IsConfigured = true;

			TwoFactorPromptResult result = AppServices.Dialogs.ShowTwoFactorPrompt(twoFactorInfo, false, true, true);
			if (result == null || result.Canceled)
			{
				return false;
			}

			string otp = (result.ValidationCode ?? string.Empty).Trim().ToLowerInvariant();
			if (otp.Length <= OtpLength || !IsModHex(otp))
			{
				return false;
			}

			return otp.Substring(0, otp.Length - OtpLength) == keyId;
		}

		/// <summary>
		/// The public id of a key, from the id itself or from an OTP typed by the key.
		/// </summary>
		private static string GetPublicId(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			value = value.Trim().ToLowerInvariant();
			if (!IsModHex(value))
			{
				return null;
			}

			if (value.Length > OtpLength)
			{
				return value.Substring(0, value.Length - OtpLength);
			}

			return value;
		}

		private static bool IsModHex(string value)
		{
			foreach (char character in value)
			{
				if (ModHexAlphabet.IndexOf(character) < 0)
				{
					return false;
				}
			}

			return value.Length > 0;
		}

		private static string GetLockKey()
		{
			if (!string.IsNullOrEmpty(LockManager.YubikeyKey))
			{
				return LockManager.YubikeyKey;
			}

			if (!LockManager.HasYubikeyConfigured)
			{
				return null;
			}

			return AppConfig.ActionQueueSettings.DataSources[0].Yubikey;
		}
	}
}
