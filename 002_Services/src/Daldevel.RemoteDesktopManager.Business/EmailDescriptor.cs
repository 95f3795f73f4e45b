namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A code sent by the server to the e-mail address of the user.
	/// </summary>
	public class EmailDescriptor : ServerTwoFactorDescriptor
	{
		public override TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.Email; }
		}

		public override string Name
		{
			get { return "Email"; }
		}

		/// <summary>
		/// The account must be an e-mail address.
		/// </summary>
		protected override bool IsValidAccount(string accountName)
		{
			try
			{
				System.Net.Mail.MailAddress address = new System.Net.Mail.MailAddress(accountName.Trim());
				return address.Address == accountName.Trim();
			}
			catch (System.FormatException)
			{
				return false;
			}
			catch (System.ArgumentException)
			{
				return false;
			}
		}
	}
}
