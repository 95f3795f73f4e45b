using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A code sent by the server in a text message to the cell phone of the user.
	/// </summary>
	public class SmsDescriptor : ITwoFactorDescriptor
	{
		/// <summary>
		/// Settings of the SMS login under way (the phone number and the code sent).
		/// </summary>
		public static TwoFactorInfo TwoFactorUserinfo { get; set; }

		public TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.SMS; }
		}

		public string Name
		{
			get { return "SMS"; }
		}

		/// <summary>
		/// The account must be a phone number.
		/// </summary>
		public bool IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource)
		{
			if (twoFactorInfo == null || string.IsNullOrEmpty(twoFactorInfo.AccountName))
			{
				return false;
			}

			return IsPhoneNumber(twoFactorInfo.AccountName);
		}

		/// <summary>
		/// This factor is checked by the server at login: it cannot unlock the application locally.
		/// </summary>
		public bool Ask()
		{
			return false;
		}

		/// <summary>
		/// Digits with an optional leading +, spaces, dashes, dots and parentheses; at least 7 digits.
		/// </summary>
		private static bool IsPhoneNumber(string value)
		{
			int digits = 0;
			string text = value.Trim();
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
