using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Duo Security: a push, a call, a text or a passcode confirmed on a device enrolled with Duo.
	/// </summary>
	public class DuoDescriptor : ITwoFactorDescriptor
	{
		public TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.Duo; }
		}

		public string Name
		{
			get { return "Duo"; }
		}

		/// <summary>
		/// The account is the Duo user name.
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
