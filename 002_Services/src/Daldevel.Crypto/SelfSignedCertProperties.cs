using System;
using System.Security.Cryptography.X509Certificates;

namespace Daldevel.Crypto
{
	/// <summary>
	/// What a new self-signed certificate holds: its subject, its validity and the size of its RSA key.
	/// </summary>
	public class SelfSignedCertProperties
	{
		public SelfSignedCertProperties()
		{
			DateTime today = DateTime.Today;
			ValidFrom = today.AddDays(-1);
			ValidTo = today.AddYears(1);
			Name = new X500DistinguishedName("CN=Self-Signed");
			KeyBitLength = 4096;
		}

		public X500DistinguishedName Name { get; set; }

		public DateTime ValidFrom { get; set; }

		public DateTime ValidTo { get; set; }

		public int KeyBitLength { get; set; }
	}
}
