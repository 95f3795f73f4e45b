// Replacement for the TLS types of Rebex.Net (Rebex is a paid library that can't be had): the hooks through which
// an FTP client asks the program to accept the server's certificate and to supply a client certificate.
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	public enum TlsCertificateAcceptance
	{
		Accept,
		Reject
	}

	public interface ICertificateVerifier
	{
		TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain);
	}

	public interface ICertificateRequestHandler
	{
		CertificateChain Request(TlsSocket socket, DistinguishedName[] issuers);
	}

	/// <summary>The TLS connection being set up: the certificate chain that the server sent.</summary>
	public class TlsSocket
	{
		public TlsSocket(CertificateChain serverCertificate)
		{
			ServerCertificate = serverCertificate;
		}

		public CertificateChain ServerCertificate { get; private set; }
	}

	public class TlsParameters
	{
		public ICertificateVerifier CertificateVerifier { get; set; }

		public ICertificateRequestHandler CertificateRequestHandler { get; set; }
	}
}
