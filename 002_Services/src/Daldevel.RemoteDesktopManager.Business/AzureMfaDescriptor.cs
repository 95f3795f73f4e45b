using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Azure Multi-Factor Authentication, asked by the server.
	/// </summary>
	public class AzureMfaDescriptor : ITwoFactorDescriptor
	{
		public TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.AzureMfa; }
		}

		public string Name
		{
			get { return "Azure MFA"; }
		}

		/// <summary>
		/// The account is the Azure user name.
		/// </summary>
		public bool IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource)
		{
			if (twoFactorInfo == null || string.IsNullOrEmpty(twoFactorInfo.AccountName))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// This factor is checked by the server at login: it cannot unlock the application locally.
		/// </summary>
		public bool Ask()
		{
			return false;
		}
	}
}
