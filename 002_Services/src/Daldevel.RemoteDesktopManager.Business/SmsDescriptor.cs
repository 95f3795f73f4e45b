namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A code sent by the server in a text message to the cell phone of the user.
	/// </summary>
	public class SmsDescriptor : ServerTwoFactorDescriptor
	{
		/// <summary>
		/// Settings of the SMS login under way (the phone number and the code sent).
		/// </summary>
		public static TwoFactorInfo TwoFactorUserinfo { get; set; }

		public override TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.SMS; }
		}

		public override string Name
		{
			get { return "SMS"; }
		}

		/// <summary>
		/// The account must be a phone number: digits with an optional leading +, spaces, dashes, dots and
		/// parentheses; at least 7 digits.
		/// </summary>
		protected override bool IsValidAccount(string accountName)
		{
			int digits = 0;
			string text = accountName.Trim();
			for (int index = 0; index < text.Length; index++)
			{
				char character = text[index];
				if (char.IsDigit(character))
				{
					digits++;
				}
				else if (!(character == '+' && index == 0) && " -.()".IndexOf(character) < 0)
				{
					return false;
				}
			}

			return digits >= 7;
		}
	}
}
