using System;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// The licence of this copy, as LicenseFacade asks for it: answers from Edition, which holds no licence key and
	/// refuses every serial, so every answer is the unlicensed one (Free edition, no key, nothing activated).
	/// </summary>
	public static class LicenseManager
	{
		public static string ProductKey
		{
			get { return string.Empty; }
		}

		public static string ProductEdition
		{
			get { return GetEditionName(IsFreeEdition ? ApplicationEdition.Free : ApplicationEdition.Enterprise); }
		}

		public static int LicenseCount
		{
			get { return 0; }
		}

		public static bool IsBeta
		{
			get { return false; }
		}

		public static bool IsLicensed
		{
			get { return Edition.IsLicensed; }
		}

		/// <summary>
		/// Only a validated licence leaves the Free edition: setting it changes nothing.
		/// </summary>
		public static bool IsFreeEdition
		{
			get { return Edition.IsFreeEdition; }
			set { }
		}

		public static bool IsOfflineAllowed
		{
			get { return Edition.IsLicensed; }
		}

		public static bool IsExpired
		{
			get { return Edition.IsTrialExpired; }
		}

		public static bool IsTrial
		{
			get { return Edition.IsTrial; }
		}

		public static bool IsSubscription
		{
			get { return false; }
		}

		public static string OwnerName
		{
			get { return AppConfig.ActionQueueSettings.RegistrationName ?? string.Empty; }
		}

		public static int RemainingDays
		{
			get { return Edition.DaysBeforeTrialExpires; }
		}

		public static DateTime? UpgradeExpiration
		{
			get { return Edition.UpgradeExpiration; }
		}

		/// <summary>
		/// Activation checks the registered serial, which Edition refuses.
		/// </summary>
		public static void Activate()
		{
			Edition.ValidateRegistration(false);
		}

		public static void Deactivate()
		{
		}

		public static bool IsRegistered()
		{
			return Edition.IsLicensed;
		}

		public static RegistrationError CheckRegistration(bool showErrors)
		{
			return Edition.ValidateRegistration(showErrors);
		}

		public static void Register()
		{
			Edition.ValidateRegistration(true);
		}

		public static string GetEditionName(ApplicationEdition edition)
		{
			return edition == ApplicationEdition.Free ? "Free" : Edition.RequiredEditionName;
		}

		public static DateTime? GetLicenseExpiration(string key, bool current)
		{
			return Edition.GetSerialDate(key, current);
		}

		public static string GetSerialNumber()
		{
			return AppServices.Licensing.SerialNumber;
		}

		public static string GetMachineId()
		{
			return Environment.MachineName;
		}

		/// <summary>
		/// A key is valid only when it verifies against the vendor's licence key, which this program does not hold.
		/// </summary>
		public static bool ValidateKey(string license)
		{
			return false;
		}

		public static void SetCredentials(string name, string password)
		{
		}

		public static void Refresh()
		{
			Edition.GetAutoSerial(true);
		}

		public static bool CanUseFeature(bool verbose)
		{
			if (!Edition.IsLicensed && verbose)
			{
				Edition.ShowLicenseRequired();
			}

			return Edition.IsLicensed;
		}

		public static bool IsOnline()
		{
			return false;
		}

		public static bool IsUpgradeRequired()
		{
			return false;
		}
	}
}
