namespace App.Connections
{
	/// <summary>
	/// The licence as a service (AppServices.Licensing, Registration, Subscription, Evaluation): answers
	/// from Edition, which refuses every serial.
	/// </summary>
	public class LicensingService
	{
		public string SerialNumber
		{
			get { return AppConfig.ActionQueueSettings.RegistrationSerial ?? string.Empty; }
		}

		/// <summary>
		/// The serial is kept as typed.
		/// </summary>
		public bool SerialEncrypted
		{
			get { return false; }
		}

		public bool SubscriptionAccess
		{
			get { return Edition.IsLicensed; }
		}

		public bool IsRegistered
		{
			get { return Edition.IsLicensed; }
		}

		public bool IsActive
		{
			get { return Edition.IsLicensed; }
		}

		public bool IsExpired
		{
			get { return Edition.IsTrialExpired; }
		}

		/// <summary>
		/// Applies a serial when Edition accepts it; a refused serial leaves the registration unchanged.
		/// </summary>
		public bool ApplySerial(string serial)
		{
			ApplicationSettings settings = AppConfig.ActionQueueSettings;
			string previous = settings.RegistrationSerial;
			settings.RegistrationSerial = serial;
			Edition.ValidateRegistration(false);
			if (Edition.IsLicensed)
			{
				AppConfig.SaveSettings(false);
				return true;
			}

			settings.RegistrationSerial = previous;
			return false;
		}
	}
}
