using App.Connections;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Helpers of the logins to a Remote Desktop Manager Server.
	/// </summary>
	public static class TwoFactorService
	{
		private const string SafePasswordKey = "RDMS.SafePassword.{6B1C3C1E-6A0E-4E55-9F1B-2D7F4C0D9A51}";

		private const string ServicePage = "RDMSServices.asmx";

		/// <summary>
		/// The password as sent to the server at login (encrypted, never in clear text).
		/// </summary>
		public static string EncryptPassword(string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return string.Empty;
			}

			return SecurityContext.EncryptString(password, SafePasswordKey);
		}

		/// <summary>
		/// The SOAP client of the server at the given address.
		/// </summary>
		public static RDMSServicesSafe CreateService(string server)
		{
			RDMSServicesSafe service = new RDMSServicesSafe();
			service.Url = GetServiceUrl(server);
			return service;
		}

		/// <summary>
		/// Checks a second-factor code of the given kind (TwoFactorAuthenticationType): a time-based code against the
		/// Base32 secret of an authenticator application, a code sent by e-mail or SMS against the code sent. The other
		/// kinds are checked by their own servers: not here.
		/// </summary>
		public static bool VerifyCode(string account, int kind, string code, string secret, string parameter1, string parameter2)
		{
			switch ((TwoFactorAuthenticationType)kind)
			{
				case TwoFactorAuthenticationType.GoogleAuthenticator:
					return OtpTools.VerifyTotp(secret, code, OtpTools.DefaultTimeStep, 1);
				case TwoFactorAuthenticationType.Email:
				case TwoFactorAuthenticationType.SMS:
					return SameCode(code, secret);
				default:
					return false;
			}
		}

		/// <summary>
		/// A recovery code stands for any kind of factor: it must match the recovery code kept for the account.
		/// </summary>
		public static bool VerifyRecoveryCode(string account, int kind, string code, string secret, string parameter1, string parameter2)
		{
			return SameCode(code, secret);
		}

		/// <summary>
		/// Logs in with the code of the user's factor; null when the code is refused.
		/// </summary>
		public static TwoFactorResult Authenticate(string account, string secret, string code, TwoFactorInfo info)
		{
			if (info == null || !VerifyCode(account, (int)info.AuthenticationType, code, secret, null, null))
			{
				return null;
			}

			return new TwoFactorResult();
		}

		private static bool SameCode(string code, string expected)
		{
			if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(expected))
			{
				return false;
			}

			return string.Equals(code.Replace(" ", string.Empty).Trim(), expected.Replace(" ", string.Empty).Trim(), System.StringComparison.OrdinalIgnoreCase);
		}

		private static string GetServiceUrl(string server)
		{
			string url = (server ?? string.Empty).Trim();
			if (url.Length > 0 && url.IndexOf("://", System.StringComparison.Ordinal) < 0)
			{
				url = "https://" + url;
			}

			if (url.EndsWith(".asmx", System.StringComparison.OrdinalIgnoreCase))
			{
				return url;
			}

			return url.TrimEnd('/') + "/" + ServicePage;
		}
	}
}
