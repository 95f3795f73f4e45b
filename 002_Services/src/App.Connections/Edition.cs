using System;
using System.Globalization;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// The product's licence check. A serial is accepted only when it verifies against the vendor's licence
	/// key, which this program does not hold: every serial is refused, the program stays unlicensed and runs
	/// as the Free edition.
	/// </summary>
	public static class Edition
	{
		private static bool licensed;

		/// <summary>
		/// True once a registration has been validated; never set without the vendor's licence key.
		/// </summary>
		public static bool IsLicensed
		{
			get { return licensed; }
		}

		public static bool IsFreeEdition
		{
			get { return !IsLicensed; }
		}

		/// <summary>
		/// No trial licence is issued to this copy.
		/// </summary>
		public static bool IsTrial
		{
			get { return false; }
		}

		public static bool IsTrialExpired
		{
			get { return false; }
		}

		/// <summary>
		/// No trial runs: no day is left.
		/// </summary>
		public static int DaysBeforeTrialExpires
		{
			get { return 0; }
		}

		/// <summary>
		/// The edition that the licensed features need.
		/// </summary>
		public static string RequiredEditionName
		{
			get { return "Enterprise"; }
		}

		/// <summary>
		/// The edition that some features (Intel AMT) need.
		/// </summary>
		public static string UltimateName
		{
			get { return "Ultimate"; }
		}

		public static bool SupportsJump
		{
			get { return IsLicensed; }
		}

		/// <summary>
		/// End of the upgrade (maintenance) period of the licence; none without a licence.
		/// </summary>
		public static DateTime? UpgradeExpiration
		{
			get { return null; }
		}

		public static bool HasSecurityManagement()
		{
			return IsLicensed;
		}

		public static string FormatUpgradeExpiration()
		{
			DateTime? expiration = UpgradeExpiration;
			return expiration.HasValue ? expiration.Value.ToString(DateFormats.GetDatePattern(false), CultureInfo.CurrentCulture) : string.Empty;
		}

		/// <summary>
		/// Checks the registration name and serial of the settings.
		/// </summary>
		public static RegistrationError ValidateRegistration(bool showErrors)
		{
			ApplicationSettings settings = AppConfig.ActionQueueSettings;
			RegistrationError error = CheckSerial(settings.RegistrationName, settings.RegistrationSerial, true);
			licensed = error == RegistrationError.None;
			if (!licensed)
			{
				ConnectionLogHelper.WriteDebugLog("Registration refused: " + error, DebugLevel.Info, false);
				if (showErrors)
				{
					AppServices.Dialogs.ShowError(ErrorMessages.ConsoleManagerInvalidSerialNumberSpecified, false);
				}
			}

			return error;
		}

		/// <summary>
		/// Checks the serial that a data source hands out (no registration name needed).
		/// </summary>
		public static RegistrationError GetAutoSerial(bool apply)
		{
			RegistrationError error = CheckSerial(null, AppConfig.ActionQueueSettings.RegistrationSerial, false);
			if (apply)
			{
				licensed = error == RegistrationError.None;
			}

			return error;
		}

		/// <summary>
		/// The date a serial was issued; unknown without the vendor's licence key.
		/// </summary>
		public static DateTime? GetSerialDate(string serial, bool current)
		{
			return null;
		}

		public static void ShowLicenseRequired()
		{
			AppServices.Dialogs.ShowError(string.Format(ErrorMessages.ConsoleManagerThisCommandCanOnlyBeUsedWithAnXEdition, RequiredEditionName), false);
		}

		/// <summary>
		/// Says what the upgrade would give and asks whether to upgrade.
		/// </summary>
		public static bool ShowUpgradePrompt(string message)
		{
			AppServices.Dialogs.ShowWarning(message, false);
			return AppServices.Dialogs.AskQuestion(string.Format("Upgrade to the {0} edition?", RequiredEditionName), false);
		}

		/// <summary>
		/// Centres the main window: the program has none.
		/// </summary>
		public static void CenterMainForm()
		{
		}

		private static RegistrationError CheckSerial(string name, string serial, bool nameRequired)
		{
			if (nameRequired && string.IsNullOrEmpty(name))
			{
				return RegistrationError.MissingName;
			}

			if (string.IsNullOrEmpty(serial))
			{
				return RegistrationError.InvalidSerial;
			}

			// A serial is genuine only when its signature verifies against the vendor's licence key.
			// No licence key is available to this program, so no serial can be verified.
			return RegistrationError.InvalidSerial;
		}
	}
}
