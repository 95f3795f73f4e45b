/*
 * Handles certificate tasks: looking up certificates by thumbprint through a process-wide cache,
 * checking that they exist or hold a private key, creating self-signed certificates, mapping
 * key-size enum values to bit counts, exporting PFX files and checking distinguished names.
 * HasPrivateKeyCertificate and CertificateExists both go through FindCertificate, so they share
 * its lock and cache. The other methods stand alone.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Daldevel.Crypto;

namespace App.Connections
{
	public static class CertificateUtils
    {
		/// <summary>
		/// Process-wide cache from thumbprint to X509Certificate2, guarded by locking the table
		/// itself. Only successful lookups are stored and nothing removes them, so a thumbprint
		/// that is not found is searched in the store again on every call.
		/// </summary>
		private static readonly Hashtable certificates = new Hashtable();

		public static X509Certificate2 FindCertificate(string thumbprint, StoreName storeName, StoreLocation storeLocation)
        {
            lock (certificates)
                if (!certificates.ContainsKey(thumbprint))
                {
                    var userCaStore = new X509Store(storeName, storeLocation);
                    userCaStore.Open(OpenFlags.ReadOnly);
                    // The false argument turns off validity filtering, so expired or untrusted
                    // certificates match as well. When several match, only the first is returned
                    // and cached.
                    X509Certificate2Collection certificatesInStore =
                        userCaStore.Certificates.Find(X509FindType.FindByThumbprint,
                            thumbprint, false);
                    userCaStore.Close();

                    if (certificatesInStore.Count > 0)
                    {
                        certificates[thumbprint] = certificatesInStore[0];
                        return certificatesInStore[0];
                    }

                    return null;
                }
                else
                    return certificates[thumbprint] as X509Certificate2;

        }
		public static X509Certificate2 CreateSelfSignedCertificate(SelfSignedCertProperties properties)
        {
            using (CryptContext ctx = new CryptContext())
            {
                ctx.Open();
                return ctx.CreateSelfSignedCertificate(properties);
            }
        }

		public static bool HasPrivateKeyCertificate(string thumbprint)
        {
            // Null or empty thumbprints return false before any cache or store access.
            if (string.IsNullOrEmpty(thumbprint) || thumbprint == string.Empty)
                return false;

            // Only the current user's personal store is searched, so a certificate held in another
            // store counts as absent here.
            var certificate = FindCertificate(thumbprint, StoreName.My,
                StoreLocation.CurrentUser);
            return certificate != null && certificate.HasPrivateKey;
        }

		public static bool CertificateExists(string thumbprint, StoreName storeName, StoreLocation storeLocation)
        {
            if (string.IsNullOrEmpty(thumbprint) || thumbprint == string.Empty)
                return false;

            return FindCertificate(thumbprint, storeName, storeLocation) != null;
        }

		/// <summary>
		/// Maps each listed enum member to its bit count; for example, Size2048 gives 2048. Any
		/// value not listed falls back to 4096.
		/// </summary>
		public static int GetKeySizeBits(Daldevel.RemoteDesktopManager.CertificateKeySize keySize)
        {
            switch (keySize)
            {
                case Daldevel.RemoteDesktopManager.CertificateKeySize.Size384:
                    return 384;

                case Daldevel.RemoteDesktopManager.CertificateKeySize.Size512:
                    return 512;

                case Daldevel.RemoteDesktopManager.CertificateKeySize.Size1024:
                    return 1024;

                case Daldevel.RemoteDesktopManager.CertificateKeySize.Size2048:
                    return 2048;
                
                case Daldevel.RemoteDesktopManager.CertificateKeySize.Size4096:
                    return 4096;

                case Daldevel.RemoteDesktopManager.CertificateKeySize.Size8192:
                    return 8192;

                case Daldevel.RemoteDesktopManager.CertificateKeySize.Size16384:
                    return 16384;

                default:
                    return 4096;
            }
        }

		public static void ExportCertificateToFile(X509Certificate2 certificate, string filePath, string password)
        {
            if (string.IsNullOrEmpty(filePath) || certificate == null)
                return;

            // Export is given null instead of an empty string, so an empty password means the PFX
            // is written with no password.
            if (password == string.Empty)
                password = null;

            using (Stream writer = File.Create(filePath))
            {
                byte[] certificateData = certificate.Export(X509ContentType.Pfx, password);
                writer.Write(certificateData, 0, certificateData.Length);
                writer.Close();
            }
        }
		/// <summary>
		/// A name counts as valid when X500DistinguishedName accepts it. On a cryptographic or
		/// format error, the message is shown in an error dialog and false is returned. Other
		/// exception types reach the caller.
		/// </summary>
		public	static bool IsValidDistinguishedName(string distinguishedName, System.Windows.Forms.Control owner = null)
        {
            try
            {
                X500DistinguishedName dn = new X500DistinguishedName(distinguishedName);
                return true;
            }
            catch (Exception ex) when (ex is CryptographicException || ex is System.FormatException)
            {
                AppServices.Dialogs.ShowError(ex.Message);
            }

            return false;
        }
    }
}
