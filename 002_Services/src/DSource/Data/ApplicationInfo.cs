/*
 * Exposes product details as read-only string properties, each read straight from a static member
 * of LinkOpener on every access, so nothing is cached here and any change there shows up at once.
 * The two Configure overloads do not store the link; they pass it, with or without arguments, to
 * LinkOpener.OpenLink.
 */
namespace App.Connections
{
    public class ProductInfoFacade : IProductInfo, INamed
    {
        public string Title
        {
            get { return LinkOpener.LocalizedText01; }
        }

        public string Description
        {
            get { return LinkOpener.LocalizedText02; }
        }

        public string Publisher
        {
            get { return LinkOpener.DefaultTarget; }
        }

        public string Copyright
        {
            get { return LinkOpener.LocalizedText04; }
        }

        public string ContactEmail
        {
            get { return LinkOpener.LocalizedText05; }
        }

        public string SupportUrl
        {
            get { return LinkOpener.LocalizedText06; }
        }

        public string WebsiteUrl
        {
            get { return LinkOpener.LocalizedText07; }
        }

        public string HelpUrl
        {
            get { return LinkOpener.LocalizedText08; }
        }

        public string PurchaseUrl
        {
            get { return LinkOpener.LocalizedText09; }
        }

        public string ReleaseNotesUrl
        {
            get { return LinkOpener.LocalizedText10; }
        }

        public string ProductCode
        {
            get { return LinkOpener.LocalizedText11; }
        }

        public string SupportPhone
        {
            get { return LinkOpener.LocalizedText12; }
        }

        /// <summary>
        /// DisplayLabel is the only value taken from StringTable, looked up by a fixed numeric id
        /// on each read.
        /// </summary>
        public string DisplayLabel
        {
            get { return StringTable.ReadString(66874); }
        }

        /// <summary>
        /// Forwards the link unchanged, so null or empty input gets whatever handling OpenLink
        /// gives it.
        /// </summary>
        public void Configure(string link)
        {
            LinkOpener.OpenLink(link);
        }

        public void Configure(string link, string arguments)
        {
            LinkOpener.OpenLink(link, arguments);
        }
    }
}
