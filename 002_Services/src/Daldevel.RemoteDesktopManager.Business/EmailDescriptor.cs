using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A code sent by the server to the e-mail address of the user.
	/// </summary>
	public class EmailDescriptor : ITwoFactorDescriptor
	{
		public TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.Email; }
		}

		public string Name
		{
			get { return "Email"; }
		}

		/// <summary>
		/// The account must be an e-mail address.
		/// </summary>
		public bool IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource)
		{
			if (twoFactorInfo == null || string.IsNullOrEmpty(twoFactorInfo.AccountName))
			{
				return false;
			}

			return IsEmailAddress(twoFactorInfo.AccountName);
		}

		/// <summary>
		/// This factor is checked by the server at login: it cannot unlock the application locally.
		/// </summary>
		public bool Ask()
		{
			return false;
		}

		private static bool IsEmailAddress(string value)
		{
			try
			{
				System.Net.Mail.MailAddress address = new System.Net.Mail.MailAddress(value.Trim());
				return address.Address == value.Trim();
			}
			catch (System.FormatException)
			{
				return false;
			}
		}
	}
}
