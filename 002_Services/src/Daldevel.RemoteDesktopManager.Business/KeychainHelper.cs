using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using MonoMac.Foundation;
using MonoMac.Security;
using NativeBindings;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Certificates with their private keys, read from the personal certificate store of the current user
	/// (the keychain of this machine), and decryption with those keys.
	/// </summary>
	public static class KeychainHelper
	{
		private const string ErrorDomain = "KeychainHelper";

		private static readonly object sync = new object();

		private static readonly Dictionary<IntPtr, X509Certificate2> privateKeys = new Dictionary<IntPtr, X509Certificate2>();

		/// <summary>
		/// The certificate with the given thumbprint and its private key; null when the store has no such
		/// certificate or no private key for it.
		/// </summary>
		public static KeychainCertificate GetCertificatePrivateKeyPair(string thumbprint)
		{
			if (string.IsNullOrEmpty(thumbprint))
			{
				return null;
			}

			X509Certificate2 certificate = FindCertificate(thumbprint);
			if (certificate == null || !certificate.HasPrivateKey)
			{
				return null;
			}

			return new StoreCertificate(certificate, RegisterPrivateKey(certificate));
		}

		/// <summary>
		/// Decrypts data encrypted with the public key of a certificate (RSA with OAEP SHA-1 padding, as
		/// <c>RSACryptoServiceProvider.Encrypt(data, true)</c> produces) using the private key known under
		/// <paramref name="privateKey"/>; gives the plain bytes in base 64, or null with <paramref name="error"/> set.
		/// </summary>
		public static string DecryptData(NSData data, IntPtr privateKey, NSString algorithm, ref NSError error)
		{
			X509Certificate2 certificate;
			lock (sync)
			{
				privateKeys.TryGetValue(privateKey, out certificate);
			}

			if (certificate == null || data == null)
			{
				error = new NSError(ErrorDomain, -1, "The private key of the certificate is not available.");
				return null;
			}

			try
			{
				using (RSA rsa = certificate.GetRSAPrivateKey())
				{
					if (rsa == null)
					{
						error = new NSError(ErrorDomain, -2, "The certificate has no RSA private key.");
						return null;
					}

					byte[] plain = rsa.Decrypt(data.ToArray(), RSAEncryptionPadding.OaepSHA1);
					return Convert.ToBase64String(plain);
				}
			}
			catch (CryptographicException ex)
			{
				error = new NSError(ErrorDomain, -3, ex.Message);
				return null;
			}
		}

		private static X509Certificate2 FindCertificate(string thumbprint)
		{
			string wanted = thumbprint.Replace(" ", string.Empty).ToUpperInvariant();
			X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			try
			{
				store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
				X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, wanted, false);
				foreach (X509Certificate2 certificate in found)
				{
					if (certificate.HasPrivateKey)
					{
						return certificate;
					}
				}

				return found.Count > 0 ? WithPersistedKey(found[0]) : null;
			}
			catch (CryptographicException)
			{
				return null;
			}
			finally
			{
				store.Close();
			}
		}

		/// <summary>
		/// Mono's store keeps only the certificate: its private key, when the user imported one, is the persisted key
		/// pair whose container is named after the thumbprint (as Mono's certificate manager names it).
		/// </summary>
		private static X509Certificate2 WithPersistedKey(X509Certificate2 certificate)
		{
			CspParameters parameters = new CspParameters();
			parameters.KeyContainerName = certificate.Thumbprint;
			parameters.Flags = CspProviderFlags.UseExistingKey;
			try
			{
				return certificate.CopyWithPrivateKey(new RSACryptoServiceProvider(parameters));
			}
			catch (CryptographicException)
			{
				return certificate;
			}
		}

		private static IntPtr RegisterPrivateKey(X509Certificate2 certificate)
		{
			lock (sync)
			{
				foreach (KeyValuePair<IntPtr, X509Certificate2> pair in privateKeys)
				{
					if (pair.Value.Thumbprint == certificate.Thumbprint)
					{
						return pair.Key;
					}
				}

				IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(certificate));
				privateKeys[handle] = certificate;
				return handle;
			}
		}

		/// <summary>
		/// A keychain certificate backed by a certificate of the store.
		/// </summary>
		private sealed class StoreCertificate : KeychainCertificate
		{
			private readonly SecCertificate secCertificate;

			private readonly IntPtr privateKeyHandle;

			public StoreCertificate(X509Certificate2 certificate, IntPtr privateKeyHandle)
				: base(NSObjectFlag.Empty)
			{
				secCertificate = new SecCertificate(certificate);
				this.privateKeyHandle = privateKeyHandle;
			}

			public override IntPtr CertificateHandle
			{
				get { return secCertificate.Handle; }
			}

			public override IntPtr PrivateKeyHandle
			{
				get { return privateKeyHandle; }
			}
		}
	}
}
