// Replacement for Rebex.Security.Certificates (Rebex is a paid library that can't be had): certificates, chains,
// their validation and the user's certificate stores, handed on to System.Security.Cryptography.X509Certificates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
	[Flags]
	public enum ValidationStatus : long
	{
		TimeNotValid = 0x1,
		Revoked = 0x2,
		UnknownCa = 0x4,
		RootNotTrusted = 0x8,
		IncompleteChain = 0x10,
		Malformed = 0x20,
		CnNotMatch = 0x40,
		UnknownError = 0x80
	}

	public enum ValidationOptions
	{
		None = 0
	}

	[Flags]
	public enum CertificateFindOptions
	{
		None = 0,
		IsTimeValid = 0x1,
		HasPrivateKey = 0x2,
		ClientAuthentication = 0x4
	}

	public class DistinguishedName
	{
		public DistinguishedName(string name)
		{
			Name = new X500DistinguishedName(name).Name;
		}

		public string Name { get; private set; }
	}

	public class Certificate
	{
		public Certificate(X509Certificate2 certificate)
		{
			X509 = certificate;
		}

		public X509Certificate2 X509 { get; private set; }

		public byte[] GetCertHash()
		{
			return X509.GetCertHash();
		}
	}

	public class ValidationResult
	{
		public bool Valid
		{
			get { return Status == 0; }
		}

		public ValidationStatus Status { get; internal set; }

		public long ErrorCode { get; internal set; }
	}

	public class CertificateChain
	{
		private readonly X509Certificate2Collection extra;

		public CertificateChain(X509Certificate2 leaf, X509Certificate2Collection others)
		{
			extra = others ?? new X509Certificate2Collection();
			LeafCertificate = new Certificate(leaf);
			using (X509Chain chain = Build(ValidationOptions.None))
			{
				X509Certificate2 last = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
				if (last.Subject == last.Issuer)
				{
					RootCertificate = new Certificate(last);
				}
			}
		}

		public Certificate LeafCertificate { get; private set; }

		public Certificate RootCertificate { get; private set; }

		public static CertificateChain BuildFrom(Certificate certificate)
		{
			return new CertificateChain(certificate.X509, null);
		}

		/// <summary>
		/// Checks the chain up to a trusted root (revocation is not checked) and that it names the server.
		/// </summary>
		public ValidationResult Validate(string serverName, ValidationOptions options)
		{
			ValidationResult result = new ValidationResult();
			using (X509Chain chain = Build(options))
			{
				foreach (X509ChainStatus status in chain.ChainStatus)
				{
					switch (status.Status)
					{
						case X509ChainStatusFlags.NoError:
							break;
						case X509ChainStatusFlags.NotTimeValid:
						case X509ChainStatusFlags.NotTimeNested:
							result.Status |= ValidationStatus.TimeNotValid;
							break;
						case X509ChainStatusFlags.Revoked:
							result.Status |= ValidationStatus.Revoked;
							break;
						case X509ChainStatusFlags.UntrustedRoot:
							result.Status |= RootCertificate != null ? ValidationStatus.RootNotTrusted : ValidationStatus.UnknownCa;
							break;
						case X509ChainStatusFlags.PartialChain:
							result.Status |= ValidationStatus.IncompleteChain;
							break;
						case X509ChainStatusFlags.NotSignatureValid:
						case X509ChainStatusFlags.InvalidExtension:
						case X509ChainStatusFlags.InvalidBasicConstraints:
							result.Status |= ValidationStatus.Malformed;
							break;
						default:
							result.Status |= ValidationStatus.UnknownError;
							result.ErrorCode = (long)status.Status;
							break;
					}
				}
			}

			if (!string.IsNullOrEmpty(serverName) && !NamesServer(LeafCertificate.X509, serverName))
			{
				result.Status |= ValidationStatus.CnNotMatch;
			}
			return result;
		}

		private X509Chain Build(ValidationOptions options)
		{
			X509Chain chain = new X509Chain();
			chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			chain.ChainPolicy.ExtraStore.AddRange(extra);
			chain.Build(LeafCertificate.X509);
			return chain;
		}

		private static bool NamesServer(X509Certificate2 certificate, string serverName)
		{
			List<string> names = new List<string> { certificate.GetNameInfo(X509NameType.DnsName, false) };
			foreach (X509Extension extension in certificate.Extensions)
			{
				if (extension.Oid.Value == "2.5.29.17")
				{
					foreach (string part in extension.Format(false).Split(',', '\n'))
					{
						string[] pair = part.Split(new[] { '=', ':' }, 2);
						if (pair.Length == 2)
						{
							names.Add(pair[1].Trim());
						}
					}
				}
			}

			return names.Any(name => !string.IsNullOrEmpty(name) && (string.Equals(name, serverName, StringComparison.OrdinalIgnoreCase)
				|| (name.StartsWith("*.") && serverName.EndsWith(name.Substring(1), StringComparison.OrdinalIgnoreCase))));
		}
	}

	public class CertificateStore
	{
		private readonly X509Store store;

		/// <summary>
		/// Opens a store of the current user by its name; "CurrentUser" and "LocalMachine" open the personal store of that location.
		/// </summary>
		public CertificateStore(string storeName)
		{
			if (storeName == "CurrentUser" || storeName == "LocalMachine")
			{
				store = new X509Store(StoreName.My, storeName == "CurrentUser" ? StoreLocation.CurrentUser : StoreLocation.LocalMachine);
			}
			else
			{
				store = new X509Store(storeName, StoreLocation.CurrentUser);
			}
		}

		public Certificate[] FindCertificates(CertificateFindOptions options)
		{
			return FindCertificates(null, options);
		}

		public Certificate[] FindCertificates(DistinguishedName[] issuers, CertificateFindOptions options)
		{
			try
			{
				store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
				return store.Certificates.Cast<X509Certificate2>()
					.Where(c => issuers == null || issuers.Length == 0 || issuers.Any(i => new X500DistinguishedName(c.Issuer).Name == i.Name))
					.Where(c => (options & CertificateFindOptions.IsTimeValid) == 0 || (c.NotBefore <= DateTime.Now && DateTime.Now <= c.NotAfter))
					.Where(c => (options & CertificateFindOptions.HasPrivateKey) == 0 || c.HasPrivateKey)
					.Where(c => (options & CertificateFindOptions.ClientAuthentication) == 0 || IsForClientAuthentication(c))
					.Select(c => new Certificate(c))
					.ToArray();
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
				return new Certificate[0];
			}
			finally
			{
				store.Close();
			}
		}

		private static bool IsForClientAuthentication(X509Certificate2 certificate)
		{
			X509EnhancedKeyUsageExtension usage = certificate.Extensions.OfType<X509EnhancedKeyUsageExtension>().FirstOrDefault();
			return usage == null || usage.EnhancedKeyUsages.Cast<System.Security.Cryptography.Oid>().Any(o => o.Value == "1.3.6.1.5.5.7.3.2");
		}
	}
}
