using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using App.Connections;
using NativeBindings;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Asks the user what a security provider needs to protect a data source: a shared passphrase, or the
	/// certificate that protects the data source key.
	/// </summary>
	public class SecurityProviderService
	{
		/// <summary>
		/// Asks for a new shared passphrase and builds the configuration that lets the users check it;
		/// null when no passphrase is given.
		/// </summary>
		public ConnectionSecurity LoadConfiguration(SharedPasswordSecurityProvider provider, DataSourceNode dataSource)
		{
			string passphrase = ConsoleInteraction.ReadValue("New passphrase of the data source", null);
			if (string.IsNullOrEmpty(passphrase))
			{
				return null;
			}

			string confirmation = ConsoleInteraction.ReadValue("Confirm the passphrase", null);
			if (confirmation != passphrase)
			{
				AppServices.Dialogs.ShowError("The passphrases do not match.", false);
				return null;
			}

			SharedPasswordSecurityProviderConfiguration configuration = new SharedPasswordSecurityProviderConfiguration(SharedPasswordSecurityProvider.EncryptPassphrase(passphrase));
			return new PassphraseDataSource(dataSource, passphrase, Serializer.SerializeToXml(configuration));
		}

		/// <summary>
		/// Asks for the passphrase of the data source and keeps it when it matches the configuration.
		/// </summary>
		public bool ValidateConfiguration(SharedPasswordSecurityProvider provider, DataSourceNode dataSource, SharedPasswordSecurityProviderConfiguration configuration)
		{
			if (configuration == null)
			{
				return false;
			}

			string passphrase = ConsoleInteraction.ReadValue(string.Format("Passphrase of the data source {0}", dataSource == null ? string.Empty : dataSource.Name), null);
			if (string.IsNullOrEmpty(passphrase))
			{
				return false;
			}

			if (!SharedPasswordSecurityProvider.VerifyPassphrase(configuration.PassphraseStamp, SharedPasswordSecurityProvider.ToEncryptedSecureString(passphrase)))
			{
				AppServices.Dialogs.ShowError("The passphrase is not valid.", false);
				return false;
			}

			provider.Passphrase = SharedPasswordSecurityProvider.ToEncryptedSecureString(passphrase);
			if (dataSource != null)
			{
				SharedPasswordSecurityProvider.SavePassphrase(dataSource, passphrase);
			}

			return true;
		}

		/// <summary>
		/// Asks for the certificate (by thumbprint) that protects a new random key of the data source, and
		/// builds the configuration holding that key encrypted for the certificate; null when none is given.
		/// </summary>
		public ConnectionSecurity CreateHashFromSecurityProvider(IConnectionSerializer provider, DataSourceNode dataSource)
		{
			string thumbprint = ConsoleInteraction.ReadValue("Thumbprint of the certificate", null);
			if (string.IsNullOrEmpty(thumbprint))
			{
				return null;
			}

			KeychainCertificate keychainCertificate = KeychainStore.GetCertificate(thumbprint);
			X509Certificate2 certificate = keychainCertificate == null ? null : keychainCertificate.Certificate.ToX509Certificate2();
			if (certificate == null)
			{
				AppServices.Dialogs.ShowWarning(string.Format(ErrorMessages.UnableToFindCertificateThumbprint, thumbprint), false);
				return null;
			}

			byte[] key = new byte[32];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(key);
			}

			CertificateSecurityProviderConfiguration configuration = new CertificateSecurityProviderConfiguration();
			configuration.Thumbprint = certificate.Thumbprint;
			configuration.Hash = CertificateSecurityProvider.EncryptWithCertificate(key, certificate);
			return new ConnectionSecurity(dataSource, true, Serializer.SerializeToXml(configuration));
		}
	}
}
