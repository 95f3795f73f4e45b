/*
 * Implements the two-factor provider interface by passing every call, with its arguments
 * unchanged, to the static methods of TwoFactorService; the adapter holds no state of its own.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	public class TwoFactorProviderAdapter : ITwoFactorProvider, INamed
	{
		/// <summary>
		/// The name is read from the string table on every access, not cached.
		/// </summary>
		public string DisplayName { get { return StringTable.ReadString(573855); } }

		public bool VerifyCode(string account, int kind, string code, string secret, string parameter1, string parameter2)
		{
			return TwoFactorService.VerifyCode(account, kind, code, secret, parameter1, parameter2);
		}

		public TwoFactorResult Authenticate(string account, string secret, string code, TwoFactorInfo info)
		{
			return TwoFactorService.Authenticate(account, secret, code, info);
		}

		public bool VerifyRecoveryCode(string account, int kind, string code, string secret, string parameter1, string parameter2)
		{
			return TwoFactorService.VerifyRecoveryCode(account, kind, code, secret, parameter1, parameter2);
		}
	}
}
