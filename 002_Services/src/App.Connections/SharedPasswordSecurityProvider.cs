/*
 * Encrypts and decrypts connection data with a passphrase shared by everyone using a data source.
 * The passphrase is saved per data source in user data as a KeyData record, loaded lazily by
 * GetPassphrase, run through ToEncryptedSecureString and cached in Passphrase; that transformed
 * form, not the typed text, is the key given to EncryptString and DecryptString. A stamp made by
 * EncryptPassphrase lets VerifyPassphrase check a candidate by decrypting it and comparing with a
 * string table value.
 */
using System;
using System.Security;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
	public class SharedPasswordSecurityProvider : SecurityProviderBase
	{
		private SecureString alwaysPromptForPassphrase;

		private SecureString passphrase;

		private readonly object passphraseLock = new object();

		public static string ProviderTitle
		{
			get
			{
				return StringTable.ReadString(540830);
			}
		}

		public SecureString AlwaysPromptForPassphrase
		{
			get
			{
				return alwaysPromptForPassphrase;
			}
			set
			{
				alwaysPromptForPassphrase = value;
			}
		}

		public override string HelpText
		{
			get
			{
				return Labels.lblHelp_SharedPasswordSecurityProvider;
			}
		}

		public override string DisplayName
		{
			get
			{
				return ProviderTitle;
			}
		}

		public override bool RequiresPassphrase
		{
			get
			{
				return true;
			}
		}

		public SecureString Passphrase
		{
			get
			{
				return passphrase;
			}
			set
			{
				passphrase = value;
			}
		}

		/// <summary>
		/// Produces the stamp VerifyPassphrase checks: the string table text is encrypted with the
		/// transformed passphrase, so decrypting with that same transformed value gives the text
		/// back.
		/// </summary>
		public static string EncryptPassphrase(string passphrase)
		{
			IManagerService manager = AppServices.Manager;
			string stamp = StringTable.ReadString(540865);
			string key = StringUtils.FromSecureString(ToEncryptedSecureString(passphrase));
			Guid salt = Guid.Empty;
			return manager.EncryptString(stamp, key, salt.ToString());
		}

		public static SecureString ToEncryptedSecureString(string passphrase)
		{
			return StringUtils.ToSecureString(AppServices.Manager.EncryptWithKey(passphrase, GetEncryptionKey()));
		}

		/// <summary>
		/// Stores the raw passphrase; assigning KeyData.PassphraseData encrypts it into
		/// SafePassphraseData before SaveUserData runs.
		/// </summary>
		public static bool SavePassphrase(DataSourceNode dataSource, string passphrase)
		{
			string id = dataSource.ID.ToString();
			string category = AppServices.StorageKeys.SharedPasswordKeyData;
			KeyData keyData = new KeyData();
			keyData.PassphraseData = passphrase;
			return AppServices.Manager.SaveUserData(id, category, keyData, dataSource.ID.ToString());
		}

		public static bool VerifyPassphrase(string passphraseStamp, SecureString passphrase)
		{
			// Either input empty gives false without attempting decryption; a wrong key that makes
			// DecryptString throw also ends as false through the catch.
			if (!string.IsNullOrEmpty(passphraseStamp) && !StringUtils.IsNullOrEmpty(passphrase))
			{
				try
				{
					IManagerService manager = AppServices.Manager;
					string stamp = passphraseStamp;
					string key = StringUtils.FromSecureString(passphrase);
					Guid salt = Guid.Empty;
					return manager.DecryptString(stamp, key, salt.ToString()) == StringTable.ReadString(540865);
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		public override ConnectionSecurity LoadConfiguration(DataSourceNode dataSource)
		{
			return ServiceRegistry.SecurityProviderService.LoadConfiguration(this, dataSource);
		}

		public override string DecryptValue(DataSourceNode dataSource, Guid id, string value)
		{
			// Empty values and values IsPlainText accepts pass through untouched.
			if (string.IsNullOrEmpty(value) || IsPlainText(value))
			{
				return value;
			}
			try
			{
				// The id acts as the salt, matching EncryptValue's use of connection.ID; a failed
				// decryption is swallowed and the input string is returned unchanged.
				return AppServices.Manager.DecryptString(value, StringUtils.FromSecureString(GetPassphrase(dataSource)), id.ToString());
			}
			catch
			{
			}
			return value;
		}

		public override string EncryptValue(DataSourceNode dataSource, Connection connection)
		{
			string serialized = Serializer.Serialize(connection);
			return AppServices.Manager.EncryptString(serialized, StringUtils.FromSecureString(GetPassphrase(dataSource)), connection.ID.ToString());
		}

		public override bool ValidatePassphrase(DataSourceNode dataSource, string configuration)
		{
			// Clearing first forces GetPassphrase to reload from user data instead of reusing a
			// cached value.
			ClearPassphrase();
			bool result;
			if (string.IsNullOrEmpty(configuration))
			{
				result = false;
			}
			else
			{
				SecureString passphrase = GetPassphrase(dataSource);
				SharedPasswordSecurityProviderConfiguration sharedPasswordSecurityProviderConfiguration = Serializer.Deserialize<SharedPasswordSecurityProviderConfiguration>(configuration, false);
				// The stamp check runs first; the security provider service is consulted only when
				// it fails.
				result = (VerifyPassphrase(sharedPasswordSecurityProviderConfiguration.PassphraseStamp, passphrase) || ServiceRegistry.SecurityProviderService.ValidateConfiguration(this, dataSource, sharedPasswordSecurityProviderConfiguration));
			}
			return result;
		}

		public override bool HasStoredPassphrase(DataSourceNode dataSource, ConnectionSecurity security)
		{
			// XOR with true negates the check; both arguments are ignored, so this reports only
			// whether Passphrase currently holds a value.
			return StringUtils.IsNullOrEmpty(Passphrase) ^ true;
		}

		private static string GetEncryptionKey()
		{
			return StringTable.ReadString(540876);
		}

		private SecureString GetPassphrase(DataSourceNode dataSource)
		{
			// Double-checked: the unlocked read skips locking once loaded, and the second read
			// inside the lock stops two threads from both loading and assigning it.
			if (!StringUtils.IsNullOrEmpty(Passphrase))
			{
				return Passphrase;
			}
			lock (passphraseLock)
			{
				if (!StringUtils.IsNullOrEmpty(Passphrase))
				{
					return Passphrase;
				}
				try
				{
					KeyData keyData = AppServices.Manager.LoadUserData<KeyData>(dataSource.ID.ToString(), AppServices.StorageKeys.SharedPasswordKeyData, null);
					// A missing record returns null without caching anything, so the next call
					// tries the load again.
					if (keyData == null)
					{
						return null;
					}
					Passphrase = ToEncryptedSecureString(keyData.PassphraseData);
					return Passphrase;
				}
				catch (Exception value)
				{
					// Load failures are logged and treated like a missing record: null is returned
					// and a later call retries.
					AppServices.ErrorLogger.Log(value);
					return null;
				}
			}
		}

		private void ClearPassphrase()
		{
			Passphrase = null;
		}

		public class KeyData
		{
			[XmlIgnore]
			public string PassphraseData
			{
				get
				{
					// Records holding only the older Passphrase element fall back to it; the
					// constructor's empty default makes that an empty string rather than null when
					// neither is present.
					if (string.IsNullOrEmpty(SafePassphraseData))
					{
						return PassphraseOld;
					}
					return AppServices.Manager.DecryptWithKey(SafePassphraseData, SharedPasswordSecurityProvider.GetEncryptionKey());
				}
				set
				{
					if (string.IsNullOrEmpty(value))
					{
						SafePassphraseData = string.Empty;
					}
					else
					{
						SafePassphraseData = AppServices.Manager.EncryptWithKey(value, SharedPasswordSecurityProvider.GetEncryptionKey());
					}
				}
			}

			[XmlElement("Passphrase")]
			public string PassphraseOld
			{
				get;
				set;
			}

			public string SafePassphraseData
			{
				get;
				set;
			}

			public KeyData()
			{
				PassphraseOld = string.Empty;
			}

			/// <summary>
			/// XmlSerializer's ShouldSerialize convention: PassphraseOld is still read from
			/// existing XML but never written, so saved records carry only SafePassphraseData.
			/// </summary>
			public bool ShouldSerializePassphraseOld()
			{
				return false;
			}
		}
	}
}
