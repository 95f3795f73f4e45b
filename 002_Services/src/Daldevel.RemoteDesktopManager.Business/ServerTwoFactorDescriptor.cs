using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the second factors that the server checks at login (e-mail, SMS, Duo, Azure MFA, RADIUS, Vasco):
	/// the user's settings hold the account the server asks, and the factor cannot unlock the application locally.
	/// </summary>
	public abstract class ServerTwoFactorDescriptor : ITwoFactorDescriptor
	{
		public abstract TwoFactorAuthenticationType AuthenticationType { get; }

		public abstract string Name { get; }

		/// <summary>
		/// The settings name an account that suits this factor.
		/// </summary>
		public bool IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource)
		{
			if (twoFactorInfo == null || string.IsNullOrEmpty(twoFactorInfo.AccountName))
			{
				return false;
			}

			return IsValidAccount(twoFactorInfo.AccountName);
		}

		/// <summary>
		/// This factor is checked by the server at login: it cannot unlock the application locally.
		/// </summary>
		public bool Ask()
		{
			return false;
		}

		/// <summary>
		/// The account (not empty) suits this factor; any user name does unless the factor says otherwise.
		/// </summary>
		protected virtual bool IsValidAccount(string accountName)
		{
			return true;
		}
	}
}
