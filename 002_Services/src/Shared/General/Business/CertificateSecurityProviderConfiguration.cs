/*
 * Holds the settings for choosing a certificate from an X.509 store: which store and location to
 * search, plus Thumbprint and Hash strings.
 */
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CertificateSecurityProviderConfiguration
    {
        public string Hash { get; set; }
        /// <summary>
        /// The constructor sets the same values that the DefaultValue attributes declare, so a new
        /// instance starts at the current user's personal store.
        /// </summary>
        public CertificateSecurityProviderConfiguration()
        {
            StoreName = StoreName.My;
            StoreLocation = StoreLocation.CurrentUser;
        }

        [DefaultValue(StoreLocation.CurrentUser)]
        public StoreLocation StoreLocation { get; set; }

        [DefaultValue(StoreName.My)]
        public StoreName StoreName { get; set; }
        public string Thumbprint { get; set; }
    }
}
