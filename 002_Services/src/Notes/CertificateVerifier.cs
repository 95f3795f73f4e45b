/*
 * Decides whether to accept a TLS server's certificate chain. A chain that validates against the
 * expected host name is accepted at once. Otherwise each failure flag in the validation status
 * becomes a readable line. If the leaf certificate's hash was not accepted earlier in this
 * process, the user is shown the problems and asked; a Yes is remembered in a static table for
 * later connections.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;

namespace App.Connections {
    public class CertificateVerifier : Rebex.Net.ICertificateVerifier {
        /// <summary>
        /// Process-wide record of leaf certificates the user chose to trust, keyed by their
        /// dash-separated hex hash. Entries are only added, never removed.
        /// </summary>
        private readonly static Hashtable acceptedCertificates = new Hashtable();

        public Rebex.Net.TlsCertificateAcceptance Verify(Rebex.Net.TlsSocket socket, string commonName, Rebex.Security.Certificates.CertificateChain certificateChain) {
            Rebex.Security.Certificates.ValidationResult result = certificateChain.Validate(commonName, Rebex.Security.Certificates.ValidationOptions.None);
            if (result.Valid) {
                return Rebex.Net.TlsCertificateAcceptance.Accept;
            }
            Rebex.Security.Certificates.ValidationStatus status = result.Status;
            // The status is a flag set, so every defined enum value is tested against it in
            // declaration order to collect all problems in one message.
            Rebex.Security.Certificates.ValidationStatus[] values = (Rebex.Security.Certificates.ValidationStatus[])Enum.GetValues(typeof(Rebex.Security.Certificates.ValidationStatus));
            bool canTrustRoot = false;
            StringBuilder message = new StringBuilder();
            for (int i = 0; i < values.Length; i++) {
                if ((status & values[i]) == 0) {
                    continue;
                }
                // XOR clears the bits just reported, so a later enum value made only of those bits
                // is skipped rather than listed twice.
                status ^= values[i];
                string problem;
                switch (values[i]) {
                    case Rebex.Security.Certificates.ValidationStatus.TimeNotValid:
                        problem = ErrorMessages.ServerCertificateHasExpiredOrIsNotValidYet;
                        break;

                    case Rebex.Security.Certificates.ValidationStatus.Revoked:
                        problem = ErrorMessages.ServerCertificateHasBeenRevoked;
                        break;

                    case Rebex.Security.Certificates.ValidationStatus.UnknownCa:
                        problem = ErrorMessages.ServerCertificateWasIssuedByAnUnknownAuthority;
                        break;

                    case Rebex.Security.Certificates.ValidationStatus.RootNotTrusted:
                        problem = ErrorMessages.ServerCertificateWasIssuedByAnUntrustedAuthority;
                        if (certificateChain.RootCertificate != null) {
                            canTrustRoot = true;
                        }
                        break;

                    case Rebex.Security.Certificates.ValidationStatus.IncompleteChain:
                        problem = ErrorMessages.ServerCertificateDoesNotChainUpToATrustedRootAuthority;
                        break;

                    case Rebex.Security.Certificates.ValidationStatus.Malformed:
                        problem = ErrorMessages.ServerCertificateIsMalformed;
                        break;

                    case Rebex.Security.Certificates.ValidationStatus.CnNotMatch:
                        problem = ErrorMessages.ServerHostnameDoesNotMatchTheCertificate;
                        break;

                    case Rebex.Security.Certificates.ValidationStatus.UnknownError:
                        problem = string.Format(ErrorMessages.ErrorXxEncounteredWhileValidatingServerSCertificate, result.ErrorCode);
                        break;

                    default:
                        // Flags without a dedicated message fall back to the enum member's name.
                        problem = values[i].ToString();
                        break;
                }
                // Each problem becomes one tab-indented bullet line in the text shown to the user.
                message.AppendFormat("\t- {0}\n", problem);
            }
            Rebex.Security.Certificates.Certificate leafCertificate = certificateChain.LeafCertificate;
            string hash = BitConverter.ToString(leafCertificate.GetCertHash());
            // This remembered-approval check runs only after validation has failed. A previously
            // accepted certificate therefore skips the prompt, but its problem list is still built
            // first.
            if (acceptedCertificates.Contains(hash)) {
                return Rebex.Net.TlsCertificateAcceptance.Accept;
            }
            // The prompt shows the host name followed by the problem list. The boolean answer is
            // mapped onto DialogResult, and any answer other than Yes rejects the certificate.
            System.Windows.Forms.DialogResult answer = AppServices.Dialogs.AskQuestion(commonName + ":\n" + message, false) ? System.Windows.Forms.DialogResult.Yes : System.Windows.Forms.DialogResult.No;
            if (answer != System.Windows.Forms.DialogResult.Yes) {
                return Rebex.Net.TlsCertificateAcceptance.Reject;
            }
            // Reached only after a Yes, so the next failing validation of the same leaf
            // certificate in this process is accepted without asking.
            acceptedCertificates.Add(hash, leafCertificate);
            return Rebex.Net.TlsCertificateAcceptance.Accept;
        }
    }
}
