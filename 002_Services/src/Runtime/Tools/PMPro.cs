/*
 * Talks to a password server's REST API to list resources and accounts and fetch passwords, and
 * manages the auth tokens stored in the application preferences. Every network method follows one
 * path: build a RestRequest with one of the Build*Request helpers, execute it against a base URL,
 * deserialize the JSON body, then check Operation and its Result.Status before reading Details.
 * The token helpers all read the shared AppSettings.Preferences token collection. ResolveToken
 * ties them together: it maps a token to one issued for this machine and falls back to
 * RegisterToken, which shows a dialog and saves preferences.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json;
using RestSharp;

namespace App.Connections
{
    /// <summary>
    /// All members are static and hold no state of their own, so every result reflects the
    /// preferences as they are at the moment of the call.
    /// </summary>
    public class PmProClient
    {
        /// <summary>
        /// Tokens whose Workstation equals this machine's name ignoring case, in stored order. The
        /// list is rebuilt on every read, so code that reads it several times rescans the
        /// preferences each time.
        /// </summary>
        public static PMProToken[] ComputerTokens
        {
            get
            {
                List<PMProToken> list = new List<PMProToken>();

                foreach (PMProToken token in AppSettings.Preferences.PMProTokenArray)
                {
                    if (token.Workstation.ToUpper() == Environment.MachineName.ToUpper())
                    {
                        list.Add(token);
                    }
                }

                return list.ToArray();
            }
        }

        /// <summary>
        /// Creates a token for this machine for the same user as existingToken, letting the user
        /// fill in the token value in a dialog. The template holds the user name found for
        /// existingToken (empty if none), the machine name and an empty token. A null from the
        /// dialog gives null; otherwise the token is added to PMProTokenList and preferences are
        /// saved before its value is returned.
        /// </summary>
        public static string RegisterToken(string existingToken)
        {
            var authToken = new PMProToken();
            authToken.UserName = GetUserNameForToken(existingToken);
            authToken.Workstation = Environment.MachineName;
            authToken.Token = string.Empty;
            authToken = AppServices.Dialogs.ShowCreatePMProTokenDlg(null, authToken, false, true);
            
            if (authToken == null)
            {
                return null;
            }

            AppSettings.Preferences.PMProTokenList.Add(authToken);
            AppSettings.SavePreferences();
            return authToken.Token;
        }

        /// <summary>
        /// Fetches details for one account of one resource using the request from
        /// BuildLoginRequest. Returns null on a transport error, on a body without Operation, on a
        /// non-Successful status (after logging and showing the server message) or on any
        /// exception, which is logged. Otherwise it returns Operation.Details as received, which
        /// may itself be null.
        /// </summary>
        public static PasswordDetails GetPasswordDetails(string webUrl, int port, string resourceId, string accountId, string authToken)
        {
            
                try
                {
                      
                    RestClient client = new RestClient(PathUtils.GetApiBaseUrl(webUrl, port));
                    RestRequest request = BuildLoginRequest(resourceId, accountId, authToken);

                    IRestResponse response = client.Execute(request);

                    // ErrorException is set when the request could not complete, and then the
                    // content is not parsed at all.
                    if (response.ErrorException != null)
                    {
                        ConnectionLogHelper.LogError(response.ErrorException, true);
                        return null;
                    }
                    
                var pmProPasswordRequestResponse = JsonConvert.DeserializeObject<PasswordResponse>(response.Content);

                    // A body that parses but has no Operation counts as failure, with neither
                    // logging nor a dialog.
                    if(pmProPasswordRequestResponse.Operation == null)
                    {
                        return null;
                    }

                    // Status is compared exactly, so any other text or casing counts as failure.
                    if (pmProPasswordRequestResponse.Operation.Result.Status != "Successful")
                    {
                        ConnectionLogHelper.LogError(pmProPasswordRequestResponse.Operation.Result.Message);
                        AppServices.Dialogs.ShowError(pmProPasswordRequestResponse.Operation.Result.Message, false);
                        return null;
                    }

                    return pmProPasswordRequestResponse.Operation.Details;
                }
                catch (Exception ex)
                {
                    ConnectionLogHelper.LogError(ex, true);
                    return null;
                }

        }

        /// <summary>
        /// Gets the connection account's display name by listing every account of its resource and
        /// matching PMProAccountID exactly against AccountID. Every failure, and a list with no
        /// matching ID, yields an empty string rather than null.
        /// </summary>
        public static string GetAccountName(CredentialsConnection credentialsConnection)
        {
            try
            {
                RestClient client = new RestClient(PathUtils.GetApiBaseUrl(credentialsConnection.PMProWebUrl, credentialsConnection.PMProPort));
                RestRequest request = BuildAccountsRequest(credentialsConnection.PMProResourceID, credentialsConnection.PMProAuthToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    ConnectionLogHelper.LogError(response.ErrorException, true);
                    return String.Empty;
                }

                var pmProGetResourceAccountsResponse = JsonConvert.DeserializeObject<AccountsResponse>(response.Content);
                
                if (pmProGetResourceAccountsResponse.Operation == null)
                {
                    return String.Empty;
                }

                if (pmProGetResourceAccountsResponse.Operation.Result.Status != "Successful")
                {
                    ConnectionLogHelper.LogError(pmProGetResourceAccountsResponse.Operation.Result.Message);
                    AppServices.Dialogs.ShowError(pmProGetResourceAccountsResponse.Operation.Result.Message, false);
                    return String.Empty;
                }

                // A successful status can still arrive without Details, which is treated like no
                // match.
                if (pmProGetResourceAccountsResponse.Operation.Details == null)
                {
                    return String.Empty;
                }
                
                // The first account whose ID matches wins.
                foreach (var account in pmProGetResourceAccountsResponse.Operation.Details.Accounts)
                {
                    if (credentialsConnection.PMProAccountID == account.AccountID)
                    {
                        return account.AccountName;
                    }
                }

            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
            }

            return String.Empty;
        }

        /// <summary>
        /// Derives the base URL from the connection's web URL and port. Returns null only for a
        /// null connection, because the other overload never returns null.
        /// </summary>
        public static KeyValuePair<string, string>[] GetAccounts(CredentialsConnection credentialsConnection)
        {
            if(credentialsConnection == null)
            {
                return null;
            }

            return GetAccounts(PathUtils.GetApiBaseUrl(credentialsConnection.PMProWebUrl, credentialsConnection.PMProPort), credentialsConnection.PMProResourceID, credentialsConnection.PMProAuthToken);
        }

        /// <summary>
        /// Lists a resource's accounts as pairs keyed by AccountID with AccountName as value, in
        /// server order. webUrl must already be the API base URL, since it goes straight to
        /// RestClient. On failure the pairs gathered so far are returned, which is an empty array
        /// unless the exception came from inside the loop.
        /// </summary>
        public static KeyValuePair<string, string>[] GetAccounts(String webUrl, string resourceId, string authToken)
        {
            List<KeyValuePair<string, string>> accountPair = new List<KeyValuePair<string, string>>();

            try
            {
                RestClient client = new RestClient(webUrl);
                RestRequest request = BuildAccountsRequest(resourceId, authToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    ConnectionLogHelper.LogError(response.ErrorException, true);
                    return accountPair.ToArray();
                }

                var pmProGetResourceAccountsResponse = JsonConvert.DeserializeObject<AccountsResponse>(response.Content);

                if (pmProGetResourceAccountsResponse.Operation == null)
                {
                    return accountPair.ToArray();
                }

                if (pmProGetResourceAccountsResponse.Operation.Result.Status != "Successful")
                {
                    ConnectionLogHelper.LogError(pmProGetResourceAccountsResponse.Operation.Result.Message);
                    AppServices.Dialogs.ShowError(pmProGetResourceAccountsResponse.Operation.Result.Message, false);
                    return accountPair.ToArray();
                }

                if (pmProGetResourceAccountsResponse.Operation.Details == null)
                {
                    return accountPair.ToArray();
                }

                foreach (var account in pmProGetResourceAccountsResponse.Operation.Details.Accounts)
                {
                    KeyValuePair<string, string> acc = new KeyValuePair<string, string>(account.AccountID, account.AccountName);
                    accountPair.Add(acc);
                }

            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
            }

            return accountPair.ToArray();
        }

        /// <summary>
        /// Returns the exact case-sensitive match for authToken first, then one token for each
        /// further user name, taken from this machine's tokens before all stored tokens. A user
        /// keeps the earliest token found. Example: stored tokens A(user1, other PC), B(user1, this
        /// PC) and C(user2, other PC) with authToken A give A then C. B is skipped because user1 is
        /// already present.
        /// </summary>
        public static PMProToken[] GetMatchingTokens(string authToken)
        {
            List<PMProToken> tokenList = new List<PMProToken>();
            foreach (PMProToken token in AppSettings.Preferences.PMProTokenArray)
            {
                if (token.Token == authToken)
                {
                    tokenList.Add(token);
                    // Only the first exact match is taken.
                    break;
                }
            }

            MergeTokenArray(tokenList, PmProClient.ComputerTokens);
            MergeTokenArray(tokenList, AppSettings.Preferences.PMProTokenArray);
            return tokenList.ToArray();
        }

        /// <summary>
        /// Fetches only the password string for the connection's resource and account via
        /// BuildPasswordRequest. It runs the same checks as GetPasswordDetails, and every failure
        /// gives null, not an empty string.
        /// </summary>
        public static string GetPassword(CredentialsConnection credentialsConnection)
        {
            try
            {
                RestClient client = new RestClient(PathUtils.GetApiBaseUrl(credentialsConnection.PMProWebUrl, credentialsConnection.PMProPort));
                RestRequest request = BuildPasswordRequest(credentialsConnection.PMProResourceID, credentialsConnection.PMProAccountID, credentialsConnection.PMProAuthToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    ConnectionLogHelper.LogError(response.ErrorException, true);
                    return null;
                }

                var passwordRecordResponse = JsonConvert.DeserializeObject<PasswordRecordResponse>(response.Content);

                if (passwordRecordResponse.Operation == null)
                {
                    return null;
                }

                if (passwordRecordResponse.Operation.Result.Status != "Successful")
                {
                    ConnectionLogHelper.LogError(passwordRecordResponse.Operation.Result.Message);
                    AppServices.Dialogs.ShowError(passwordRecordResponse.Operation.Result.Message, false);
                    return null;
                }

                // Details is read without a null check, so if it is null the exception lands in
                // the catch below and null is returned.
                return passwordRecordResponse.Operation.Details.Password;
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return null;
            }
        }

        /// <summary>
        /// Finds the label of the connection's resource by fetching every resource visible to the
        /// token and matching PMProResourceID exactly against ResourceID. The label is the name,
        /// plus the description in parentheses when one is set. Name Web01 with description Prod
        /// gives "Web01 (Prod)", and with an empty description just "Web01". No match or any
        /// failure gives an empty string.
        /// </summary>
        public static string GetResourceName(CredentialsConnection credentialsConnection)
        {
            try
            {
                RestClient client = new RestClient(PathUtils.GetApiBaseUrl(credentialsConnection.PMProWebUrl, credentialsConnection.PMProPort));

                RestRequest request = BuildResourcesRequest(credentialsConnection.PMProAuthToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    ConnectionLogHelper.LogError(response.ErrorException, true);
                    return string.Empty;
                }

              
                
                var pmProGetAccountsResponse = JsonConvert.DeserializeObject<ResourcesResponse>(response.Content);

                if (pmProGetAccountsResponse.Operation == null)
                {
                    return string.Empty;
                }

                if (pmProGetAccountsResponse.Operation.Result.Status != "Successful")
                {
                    ConnectionLogHelper.LogError(pmProGetAccountsResponse.Operation.Result.Message);
                    AppServices.Dialogs.ShowError(pmProGetAccountsResponse.Operation.Result.Message, false);
                    return string.Empty;
                }

                if (pmProGetAccountsResponse.Operation.Details == null)
                {
                    return string.Empty;
                }

                foreach (var account in pmProGetAccountsResponse.Operation.Details)
                {
                    if (credentialsConnection.PMProResourceID == account.ResourceID)
                    {
                        var passwordResourceName = account.ResourceName;
                        if (String.IsNullOrEmpty(account.ResourceDescription))
                        {
                            passwordResourceName = account.ResourceName;
                        }
                        else
                        {
                            passwordResourceName = account.ResourceName + " (" + account.ResourceDescription + ')';
                        }
                        return passwordResourceName;
                    }
                }

            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
            }

            return string.Empty;
        }

        /// <summary>
        /// Lists every resource visible to the token as pairs of ResourceID and the same label
        /// GetResourceName builds. As in GetAccounts, webUrl is used as given and failures return
        /// what was collected, never null.
        /// </summary>
        public static KeyValuePair<string, string>[] GetResources(String webUrl, string authToken)
        {
            List<KeyValuePair<string, string>> accountPair = new List<KeyValuePair<string, string>>();
            try
            {
                RestClient client = new RestClient(webUrl);
                RestRequest request = BuildResourcesRequest(authToken);

                IRestResponse response = client.Execute(request);

                if (response.ErrorException != null)
                {
                    ConnectionLogHelper.LogError(response.ErrorException, true);
                    return accountPair.ToArray();
                }

                var pmProGetAccountsResponse = JsonConvert.DeserializeObject<ResourcesResponse>(response.Content);

                if (pmProGetAccountsResponse.Operation == null)
                {
                    return accountPair.ToArray();
                }

                if (pmProGetAccountsResponse.Operation.Result.Status != "Successful")
                {
                    ConnectionLogHelper.LogError(pmProGetAccountsResponse.Operation.Result.Message);
                    AppServices.Dialogs.ShowError(pmProGetAccountsResponse.Operation.Result.Message, false);
                    return accountPair.ToArray();
                }

                if (pmProGetAccountsResponse.Operation.Details == null)
                {
                    return accountPair.ToArray();
                }

                foreach (var account in pmProGetAccountsResponse.Operation.Details)
                {
                    var passwordResourceName = account.ResourceName;
                    if (String.IsNullOrEmpty(account.ResourceDescription))
                    {
                        passwordResourceName = account.ResourceName;
                    }
                    else
                    {
                        passwordResourceName = account.ResourceName + " (" + account.ResourceDescription + ')';
                    }


                    accountPair.Add(new KeyValuePair<string, string>(account.ResourceID, passwordResourceName));
                }

            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
            }


            return accountPair.ToArray();
        }

        /// <summary>
        /// The token travels as the AUTHTOKEN query parameter.
        /// </summary>
        public static RestRequest BuildResourcesRequest(string authToken)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/passwordmanagerpro/api/resources/getResources";

            request.AddParameter("AUTHTOKEN", authToken, ParameterType.QueryString);
           

            return request;
        }

        /// <summary>
        /// UrlSegment parameters fill the {RESOURCEID} and {AccountID} placeholders, so their names
        /// must match the braces in Resource exactly. REASON carries the value of
        /// AppServices.ErrorReporter.DataSourceManagerCopyright.
        /// </summary>
        public static RestRequest BuildPasswordRequest(string resourceId, string accountId, string authToken)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/passwordmanagerpro/api/resources/{RESOURCEID}/accounts/{AccountID}/password";

            request.AddParameter("RESOURCEID", resourceId, ParameterType.UrlSegment);
            request.AddParameter("AccountID", accountId, ParameterType.UrlSegment);
            request.AddParameter("AUTHTOKEN", authToken, ParameterType.QueryString);
            request.AddParameter("REASON", AppServices.ErrorReporter.DataSourceManagerCopyright, ParameterType.QueryString);
            return request;
        }

        /// <summary>
        /// Takes the same parameters as BuildPasswordRequest but adds no REASON, and reads its path
        /// from StringTable. The URL segments are filled only where that path contains matching
        /// placeholders.
        /// </summary>
        public static RestRequest BuildLoginRequest(string resourceId, string accountId, string authToken)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.Resource = StringTable.ReadString(557832);

            request.AddParameter("RESOURCEID", resourceId, ParameterType.UrlSegment);
            request.AddParameter("AccountID", accountId, ParameterType.UrlSegment);
            request.AddParameter("AUTHTOKEN", authToken, ParameterType.QueryString);
            return request;
        }

        /// <summary>
        /// Only the resource placeholder is filled.
        /// </summary>
        public static RestRequest BuildAccountsRequest(string resourceId, string authToken)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/passwordmanagerpro/api/resources/{RESOURCEID}/accounts";

            request.AddParameter("RESOURCEID", resourceId, ParameterType.UrlSegment);
            request.AddParameter("AUTHTOKEN", authToken, ParameterType.QueryString);
        

            return request;
        }

        /// <summary>
        /// Returns the user name of the first stored token equal to authToken ignoring case, or an
        /// empty string when none matches. authToken must not be null whenever any token is stored,
        /// since ToUpper is called on it.
        /// </summary>
        public static string GetUserNameForToken(string authToken)
        {
            foreach (PMProToken token in AppSettings.Preferences.PMProTokenArray)
            {
                if (token.Token.ToUpper() == authToken.ToUpper())
                {
                    return token.UserName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs the same case-insensitive search as GetUserNameForToken, reporting only whether any
        /// stored token matches.
        /// </summary>
        public static bool IsKnownToken(string authToken)
        {
            foreach (PMProToken token in AppSettings.Preferences.PMProTokenArray)
            {
                if (token.Token.ToUpper() == authToken.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps any stored token to one usable on this machine. Null or empty gives null, and a
        /// token already issued for this machine is returned as passed. Otherwise the token's user
        /// is looked up among all stored tokens, and an unknown token shows an error and gives
        /// null. A known user then gets this machine's token for that user name, compared ignoring
        /// case. Failing that, RegisterToken opens the dialog, which may also give null.
        /// </summary>
        public static string ResolveToken(string authToken)
        {
            if (string.IsNullOrEmpty(authToken))
            {
                return null;
            }

            foreach (PMProToken token in ComputerTokens)
            {
                if (token.Token.ToUpper() == authToken.ToUpper())
                {
                    return authToken;
                }
            }

            // An empty name afterwards means not found, so a stored token with an empty user name
            // is treated as unknown.
            string validLoginName = string.Empty;

            foreach (PMProToken token in AppSettings.Preferences.PMProTokenArray)
            {
                if (token.Token.ToUpper() == authToken.ToUpper())
                {
                    validLoginName = token.UserName;
                    break;
                }
            }

            if (string.IsNullOrEmpty(validLoginName))
            {
                AppServices.Dialogs.ShowError("The auth token does not exist!", false);
                return null;
            }


            foreach (PMProToken token in ComputerTokens)
            {
                if (token.UserName.ToUpper() == validLoginName.ToUpper())
                {
                    return token.Token;
                }
            }

            return RegisterToken(authToken);
        }

        /// <summary>
        /// Appends each source token whose UserName is not yet in destination, comparing names
        /// case-sensitively. The check runs against destination as it grows, so of two source
        /// tokens for one user only the first is added.
        /// </summary>
        private static void MergeTokenArray(ICollection<PMProToken> destination, IEnumerable<PMProToken> source)
        {
            foreach (PMProToken token in source)
            {

                bool alreadyExist = false;
                foreach (PMProToken pmProToken in destination)
                {
                    if (token.UserName == pmProToken.UserName)
                    {
                        alreadyExist = true;
                        break;
                    }
                }
                if (!alreadyExist)
                {
                    destination.Add(token);
                }
            }
        }
    }
}
