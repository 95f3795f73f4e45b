/*
 * A named token provider that delegates all text and parsing work to TokenHelper, so both share
 * one implementation. Only Caption is read directly from the string table here.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class TokenService : TokenProviderBase, INamed
    {
        public string LeadingText
        {
            get
            {
                return TokenHelper.LeadingText;
            }
        }

        public string TrailingText
        {
            get
            {
                return TokenHelper.TrailingText;
            }
        }

        public string Caption
        {
            get
            {
                return StringTable.ReadString(66205);
            }
        }

        public string NormalizeToken(string text)
        {
            return TokenHelper.NormalizeToken(text);
        }

        /// <summary>
        /// Keeps TokenHelper's outcomes: null for empty input or a cancel, and a bad-marked token
        /// when the dialog returns nothing.
        /// </summary>
        public DropboxToken ParseToken(string sessionAccountAuthorizationToken)
        {
            return TokenHelper.ParseToken(sessionAccountAuthorizationToken);
        }
    }
}
