/*
 * Protects a data source's connection data with a key that is unlocked through a certificate in
 * the macOS keychain. LoadCertificate must run first: it reads the provider configuration from
 * XML, checks that the keychain holds the certificate and recovers the data key from the
 * configuration's Hash. The key comes either from a per-instance cache or from GetEncryptionKey,
 * which removes an outer key-wrapped layer and then decrypts with the keychain private key.
 * EncryptForConnection and DecryptValue then use that key from SecureKey together with an item
 * identifier. EncryptWithCertificate builds a value in the shape GetEncryptionKey reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using MonoMac.Foundation;
using NativeBindings;

namespace App.Connections
{
    public class CertificateSecurityProvider : SecurityProviderBase
    {

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Daldevel.RemoteDesktopManager.Business.CertificateSecurityProviderConfiguration certificateConfiguration;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Security.SecureString secureKey;

		/// <summary>
		/// Per-instance cache from thumbprint to recovered key, so loading the same certificate
		/// again skips the keychain decryption. Entries are never removed.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, System.Security.SecureString> certificatesCache = new System.Collections.Generic.Dictionary<string, System.Security.SecureString>();

        public CertificateSecurityProvider()
        {
            // Starting with a configuration object keeps CertificateConfiguration non-null, so
            // IsAvailable can read its thumbprint before anything is loaded.
            this.CertificateConfiguration = new Daldevel.RemoteDesktopManager.Business.CertificateSecurityProviderConfiguration();
        }

		public static string ProviderName
        {
            get
            {
                return StringTable.ReadString(542033);
            }
        }

        public Daldevel.RemoteDesktopManager.Business.CertificateSecurityProviderConfiguration CertificateConfiguration
        {
            get
            {
                return this.certificateConfiguration;
            }
            set
            {
                this.certificateConfiguration = value;
            }
        }

        public override string HelpText
        {
            get
            {
                return Labels.lblHelp_CertificateSecurityProvider;
            }
        }

        public override string DisplayName
        {
            get
            {
                return ProviderName;
            }
        }

        public override bool SupportsKeyStore
        {
            get
            {
                return true;
            }
        }

		/// <summary>
		/// Holds the data key as Base64 text. It stays null until LoadCertificate succeeds, and
		/// every encrypt and decrypt call reads whatever is assigned here.
		/// </summary>
		public System.Security.SecureString SecureKey
        {
            get
            {
                return this.secureKey;
            }
            set
            {
                this.secureKey = value;
            }
        }

		public static string EncryptWithCertificate(byte[] data, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            // The cast requires the public key to be an RSA crypto service provider. Passing true
            // selects OAEP padding. The RSA output is then wrapped with the string-table key and
            // the certificate thumbprint before Base64 encoding.
            System.Security.Cryptography.RSACryptoServiceProvider csp = ((System.Security.Cryptography.RSACryptoServiceProvider)(certificate.PublicKey.Key));

            var encryptedData = csp.Encrypt(data, true);
            encryptedData = SecurityContext.EncryptBytesWithKey(encryptedData, GetDecryptionKey(), certificate.Thumbprint);
            return System.Convert.ToBase64String(encryptedData);
        }

		public static System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertificate(Daldevel.RemoteDesktopManager.Business.CertificateSecurityProviderConfiguration configuration)
        {

            KeychainCertificate cert = KeychainStore.GetCertificate(configuration.Thumbprint);
            return cert == null ? null : cert.Certificate.ToX509Certificate2();
        }

		public override ConnectionSecurity ResolveCredentials(DataSourceNode dataSource)
        {
            return ServiceRegistry.SecurityProviderService.CreateHashFromSecurityProvider((IConnectionSerializer)this, dataSource);
        }

		public override string DecryptValue(DataSourceNode dataSource, System.Guid propertyId, string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // Empty values and values recognised as plain text are returned unchanged, without
            // needing a certificate or key.
            if (this.IsPlainText(value))
                return value;

            try
            {
                // The certificate is fetched only to check that it is present. Decryption uses
                // SecureKey with the lower-case property ID as its second input, which must match
                // the value used when encrypting.
                X509Certificate2 cert = GetCertificate(CertificateConfiguration);

                if (cert == null)
                    return value;

                return SecurityContext.DecryptBase64String(value, StringUtils.FromSecureString(SecureKey), propertyId.ToString().ToLower());
            }
            catch
            {
                return value;
            }
        }

		public override string EncryptForConnection(DataSourceNode dataSource, Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            X509Certificate2 cert = GetCertificate(CertificateConfiguration);

            // Without the certificate, the connection is returned as plain XML instead of
            // encrypted Base64.
            if (cert == null)
                return Serializer.SerializeToXml(connection);

            var encryptedDataBytes = Serializer.SerializeToBytes(connection);
            // The lower-case connection ID goes in with the key, so this output can only be read
            // back with that same ID.
            var encryptedDataBytesWithCert = SecurityContext.EncryptBytesWithKey(encryptedDataBytes, StringUtils.FromSecureString(SecureKey), connection.ID.ToString().ToLower());

            return System.Convert.ToBase64String(encryptedDataBytesWithCert);
        }

		public override bool LoadCertificate(DataSourceNode dataSource, string configurationXml)
        {
            if (string.IsNullOrEmpty(configurationXml))
                return false;

            CertificateSecurityProviderConfiguration tmpCertificateConfiguration = Serializer.Deserialize<CertificateSecurityProviderConfiguration>(configurationXml, false);

            // The check is made against the keychain. If the certificate is absent, a warning
            // naming the thumbprint is shown and false is returned, with the configuration and key
            // left unchanged.
            if (KeychainStore.HasCertificate(tmpCertificateConfiguration.Thumbprint))
            {
                this.CertificateConfiguration = tmpCertificateConfiguration;
                // The configuration is replaced before the key is recovered. A later false return
                // therefore leaves the new configuration paired with the previous SecureKey.
                if (certificatesCache.ContainsKey(CertificateConfiguration.Thumbprint))
                {
                    this.SecureKey = certificatesCache[CertificateConfiguration.Thumbprint];
                }
                else
                {
                    X509Certificate2 cert = GetCertificate(CertificateConfiguration);
                    byte[] keyData = GetEncryptionKey(CertificateConfiguration.Hash, cert);

                    // An empty array means keychain decryption failed. Nothing is cached, so the
                    // next load tries again.
                    if (keyData == null || keyData.Length == 0)
                        return false;

                    this.SecureKey = StringUtils.ToSecureString(System.Convert.ToBase64String(keyData));
                    certificatesCache.Add(CertificateConfiguration.Thumbprint, SecureKey);
                }
                return true;
            }
            else
            {
                AppServices.Dialogs.ShowWarning(string.Format(ErrorMessages.UnableToFindCertificateThumbprint, tmpCertificateConfiguration.Thumbprint), false);
            }

            return false;
        }

		public override bool IsAvailable(DataSourceNode dataSource, ConnectionSecurity security)
        {
            // Only checks that a thumbprint is configured, not that the certificate or key has
            // been loaded.
            return !string.IsNullOrEmpty(this.CertificateConfiguration.Thumbprint);
        }

        #region Private

		private static string GetDecryptionKey()
        {
            return StringTable.ReadString(542056);
        }

		private byte[] GetEncryptionKey(string data, X509Certificate2 certificate)
        {
            // The Hash is decoded from Base64 and its wrapping layer removed with the string-table
            // key and thumbprint. The bytes are re-encoded to Base64 only to build the NSData for
            // the keychain call.
            var encryptedData = Convert.FromBase64String(data);
            encryptedData = SecurityContext.DecryptBytesWithKey(encryptedData, GetDecryptionKey(), certificate.Thumbprint);
            var keyChainCert = KeychainStore.GetCertificate(certificate.Thumbprint);

            NSError nsError = null;
            string decryptedString = KeychainHelper.DecryptData( new MonoMac.Foundation.NSData(System.Convert.ToBase64String(encryptedData), MonoMac.Foundation.NSDataBase64DecodingOptions.IgnoreUnknownCharacters), keyChainCert.PrivateKey.Handle, AppleConstants.ConstantFive, ref nsError);

            // A keychain error is logged and returned as an empty array, which LoadCertificate
            // turns into false. On success the decrypted string is Base64 text, decoded back into
            // the key bytes.
            if (nsError != null)
            {
                AppServices.ErrorLogger.LogString(nsError.LocalizedDescription);
                return new byte[0];
            }

            return Convert.FromBase64String(decryptedString);
        }
        #endregion
    }

}
