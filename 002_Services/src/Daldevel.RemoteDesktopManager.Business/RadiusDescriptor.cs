using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A RADIUS server (RSA SecurID and others) asked by the server with the code of the user's token.
	/// </summary>
	public class RadiusDescriptor : ITwoFactorDescriptor
	{
		public TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.RadiusSecurID; }
		}

		public string Name
		{
			get { return "RADIUS"; }
		}

		/// <summary>
		/// The account is the RADIUS user name.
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
