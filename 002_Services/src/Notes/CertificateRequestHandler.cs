/*
 * Supplies a client certificate when a TLS server asks for one. It picks the first certificate in
 * the current user's store that is time-valid, has a private key and allows client authentication.
 * The chosen chain is cached for the whole process per server certificate, so later handshakes
 * with the same server reuse the same choice.
 */
using System;
using System.Collections;
using System.Linq;

namespace App.Connections {
    public class CertificateRequestHandler : Rebex.Net.ICertificateRequestHandler {
        /// <summary>
        /// Shared by every instance. Keys are server leaf-certificate hashes, formatted by
        /// BitConverter as dash-separated hex pairs; values are the chain built for that server.
        /// </summary>
        private readonly static Hashtable selectedCertificates = new Hashtable();

        public Rebex.Security.Certificates.CertificateChain Request(Rebex.Net.TlsSocket socket, Rebex.Security.Certificates.DistinguishedName[] issuers) {
            string hash = BitConverter.ToString(socket.ServerCertificate.LeafCertificate.GetCertHash());
            if (selectedCertificates.Contains(hash)) {
                return selectedCertificates[hash] as Rebex.Security.Certificates.CertificateChain;
            }
            Rebex.Security.Certificates.CertificateStore store = new Rebex.Security.Certificates.CertificateStore("CurrentUser");
            Rebex.Security.Certificates.Certificate[] certificates;
            // When the server names acceptable issuers, the search is limited to them; an empty
            // list means any issuer will do.
            if (issuers.Length > 0) {
                certificates = store.FindCertificates(issuers, Rebex.Security.Certificates.CertificateFindOptions.IsTimeValid | Rebex.Security.Certificates.CertificateFindOptions.HasPrivateKey | Rebex.Security.Certificates.CertificateFindOptions.ClientAuthentication);
            } else {
                certificates = store.FindCertificates(Rebex.Security.Certificates.CertificateFindOptions.IsTimeValid | Rebex.Security.Certificates.CertificateFindOptions.HasPrivateKey | Rebex.Security.Certificates.CertificateFindOptions.ClientAuthentication);
            }
            if (certificates.Length == 0) {
                // A null result is not cached, so the store is searched again on the next request
                // from this server.
                return null;
            }
            Rebex.Security.Certificates.CertificateChain chain = Rebex.Security.Certificates.CertificateChain.BuildFrom(certificates[0]);
            selectedCertificates[hash] = chain;
            return chain;
        }
    }
}
