/*
 * Supplies the leading and trailing texts and the token handling that TokenService forwards to.
 * ParseToken turns a raw authorization string into a token by asking the user through a dialog. It
 * reports three outcomes: null, a token marked bad, or a token carrying the secret and token
 * values.
 */
namespace App.Connections
{
    internal static class TokenHelper
    {
        public static string LeadingText
        {
            get
            {
                return StringTable.ReadString(66143);
            }
        }

        public static string TrailingText
        {
            get
            {
                return StringTable.ReadString(66174);
            }
        }

        /// <summary>
        /// Null or empty input yields an empty string, never null. Otherwise every occurrence of
        /// one string-table text is replaced with another.
        /// </summary>
        public static string NormalizeToken(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            return text.Replace(StringTable.ReadString(6228), StringTable.ReadString(30386));
        }

        /// <summary>
        /// Returns null both for empty input and when the user cancels. A null dialog result
        /// instead yields a token with BadToken set, so callers must tell these cases apart.
        /// </summary>
        public static DropboxToken ParseToken(string sessionAccountAuthorizationToken)
        {
            if (string.IsNullOrEmpty(sessionAccountAuthorizationToken))
                return null;

            TokenInfo args = AppServices.Dialogs.RequestToken(sessionAccountAuthorizationToken);
            if (null == args)
                return new ParsedToken() { BadToken = true };

            return args.Canceled
                ? null
                : new ParsedToken()
                {
                    BadToken = false,
                    Secret = args.Secret,
                    Token = args.Token
                };
        }

        /// <summary>
        /// Private, so callers only ever see it as the base token type.
        /// </summary>
        private class ParsedToken : DropboxToken
        {
            public bool BadToken
            {
                get;
                set;
            }

            public string Secret
            {
                get;
                set;
            }

            public string Token
            {
                get;
                set;
            }
        }
    }
}
