// Stand-in for MonoMac's Security.SecCertificate: macOS Cocoa is the host and is not rebuilt.
// A certificate made from an X509Certificate2 gets a process-local handle; a SecCertificate made
// from that handle finds the same certificate data again. Other handles carry no certificate.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using MonoMac.ObjCRuntime;

namespace MonoMac.Security
{
	public class SecCertificate
	{
		static readonly object sync = new object();
		static readonly Dictionary<IntPtr, byte[]> certificates = new Dictionary<IntPtr, byte[]>();

		readonly byte[] rawData;

		public SecCertificate(IntPtr handle)
		{
			Handle = handle;
			lock (sync)
			{
				certificates.TryGetValue(handle, out rawData);
			}
		}

		public SecCertificate(X509Certificate2 certificate)
		{
			if (certificate == null)
			{
				throw new ArgumentNullException("certificate");
			}

			rawData = certificate.RawData;
			Handle = Runtime.NewHandle();
			lock (sync)
			{
				certificates[Handle] = rawData;
			}
		}

		public IntPtr Handle { get; private set; }

		/// <summary>The certificate (without private key); null when the handle names no known certificate.</summary>
		public X509Certificate2 ToX509Certificate2()
		{
			return rawData == null ? null : new X509Certificate2(rawData);
		}
	}
}
