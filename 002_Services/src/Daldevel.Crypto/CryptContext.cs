using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Daldevel.Crypto
{
	/// <summary>
	/// A cryptographic context that makes certificates. Mono has no certificate builder of its own, so the key pair, the
	/// certificate and its signature are made with BouncyCastle, then loaded as an X509Certificate2 holding its private key.
	/// </summary>
	public sealed class CryptContext : IDisposable
	{
		private SecureRandom random;

		public void Open()
		{
			random = new SecureRandom();
		}

		/// <summary>
		/// A certificate whose issuer is its subject, signed with SHA-256 and RSA by its own new key (exportable).
		/// </summary>
		public X509Certificate2 CreateSelfSignedCertificate(SelfSignedCertProperties properties)
		{
			if (random == null)
			{
				throw new InvalidOperationException("The context is not open.");
			}

			RsaKeyPairGenerator keyGenerator = new RsaKeyPairGenerator();
			keyGenerator.Init(new KeyGenerationParameters(random, properties.KeyBitLength));
			AsymmetricCipherKeyPair keyPair;
			do
			{
				keyPair = keyGenerator.GenerateKeyPair();
			}
			while (!HasFullLengthValues((RsaPrivateCrtKeyParameters)keyPair.Private));

			X509Name name = new X509Name(properties.Name.Name);
			X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
			generator.SetSerialNumber(BigInteger.ProbablePrime(64, random));
			generator.SetIssuerDN(name);
			generator.SetSubjectDN(name);
			generator.SetNotBefore(properties.ValidFrom.ToUniversalTime());
			generator.SetNotAfter(properties.ValidTo.ToUniversalTime());
			generator.SetPublicKey(keyPair.Public);
			Org.BouncyCastle.X509.X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private, random));

			Pkcs12Store store = new Pkcs12StoreBuilder().Build();
			store.SetKeyEntry("key", new AsymmetricKeyEntry(keyPair.Private), new[] { new X509CertificateEntry(certificate) });
			string password = Guid.NewGuid().ToString("N");
			using (MemoryStream stream = new MemoryStream())
			{
				store.Save(stream, password.ToCharArray(), random);
				return new X509Certificate2(stream.ToArray(), password, X509KeyStorageFlags.Exportable);
			}
		}

		/// <summary>
		/// Mono's PKCS#12 export loses a private key whose D, DP, DQ or QInv is shorter than its full length (a leading
		/// zero byte): such a key is drawn again, so that the certificate can be exported and read back with its key.
		/// </summary>
		private static bool HasFullLengthValues(RsaPrivateCrtKeyParameters key)
		{
			int length = (key.Modulus.BitLength + 7) / 8;
			int half = (length + 1) / 2;
			return (key.Exponent.BitLength + 7) / 8 == length && (key.DP.BitLength + 7) / 8 == half
				&& (key.DQ.BitLength + 7) / 8 == half && (key.QInv.BitLength + 7) / 8 == half;
		}

		public void Dispose()
		{
			random = null;
		}
	}
}
