namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Second-factor settings of a user account, plus the code of the login under way.
	/// </summary>
	public class TwoFactorInfo
	{
		public TwoFactorInfo()
		{
			AuthenticationType = TwoFactorAuthenticationType.None;
		}

		/// <summary>
		/// The account the factor is bound to: a user name, an e-mail address, a phone number...
		/// </summary>
		public string AccountName { get; set; }

		public TwoFactorAuthenticationType AuthenticationType { get; set; }

		/// <summary>
		/// The user completed the set-up of his factor.
		/// </summary>
		public bool IsConfigured { get; set; }

		/// <summary>
		/// An administrator set the factor up for the user.
		/// </summary>
		public bool IsPreConfigured { get; set; }

		/// <summary>
		/// Secret of the factor: Base32 secret for Google Authenticator, public id for a Yubikey,
		/// or the one-time code sent by e-mail or SMS.
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// Code proving the login: typed by the user, or the protected form of a sent code.
		/// </summary>
		public string ValidationCode { get; set; }

		public DuoCapability DuoSelectedCapability { get; set; }

		public string DuoSelectedDeviceID { get; set; }
	}
}
