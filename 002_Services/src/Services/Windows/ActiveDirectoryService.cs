using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Text;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
    public static class UserNameHelper
    {
        /// <summary>
        /// Null until the first GetDomainNames call; after that the same array is returned for the
        /// life of the process, even when it is empty.
        /// </summary>
        private static string[] _domains = null;

        /// <summary>
        /// ThreadStatic gives each thread its own set, and a field initializer would run on only
        /// one thread, so the set is created lazily in GetGroupMembers. It holds the group names
        /// currently on this thread's recursion stack, compared case-insensitively.
        /// </summary>
        [ThreadStatic]
        private static HashSet<string> _groupsInProgress;

        /// <summary>
        /// Determines whether the specified value contains an active directory domain.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///     <c>true</c> if the specified value contains domain; otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsDomainSeparator(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // A separator anywhere counts, even at position 0, unlike IsQualifiedUserName: "\bob"
            // is true here but false there.
            return value.Contains(@"\") || value.Contains("@");
        }

        public static string QualifyUserName(string username, string domain)
        {
            // A name whose first separator is past position 0 is returned unchanged; otherwise any
            // domain part is stripped and the given domain prefixed, so ("\bob", "CORP") gives
            // "CORP\bob".
            if (string.IsNullOrEmpty(domain) || IsQualifiedUserName(username))
            {
                return username;
            }

            return domain + @"\" + StripDomainFromUserName(username);
        }

        public static string GetDomainFromUserName(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                return string.Empty;
            }

            if (!username.Contains(@"\") && !username.Contains(@"@"))
            {
                return string.Empty;
            }

            int index = username.IndexOf(@"\", StringComparison.Ordinal);
            if (index > 0)
            {
                return username.Substring(0, index);
            }

            index = username.IndexOf(@"@", StringComparison.Ordinal);

            if (index > 0)
            {
                return username.Substring(index + 1, username.Length - index - 1);
            }

            return string.Empty;
        }

        public static string[] GetDomainNames()
        {
            if (_domains != null)
            {
                return _domains;
            }

            List<string> results = new List<string>();

            try
            {
                // Any failure while enumerating the forest is logged below and leaves the list
                // empty, which brings in the fallback that follows.
                DomainCollection domainCollection = Forest.GetCurrentForest().Domains;

                foreach (Domain d in domainCollection)
                {
                    results.Add(d.Name);
                }
            }
            catch (Exception e)
            {
                ConnectionLogHelper.LogError(e, true);
            }

            if (!string.IsNullOrEmpty(Environment.UserDomainName))
            {
                // The process user's domain is used only when the forest produced no names.
                if (results.Count == 0)
                    results.Add(Environment.UserDomainName);
            }
           

            // The result is cached even when empty, so later calls never retry the forest lookup.
            _domains = results.ToArray();

            return _domains;
        }

        public static string[] GetGroupMembers(string ldapServerPath, string userDomain, string group, string username, string password, bool verbose = false)
        {
            // A login such as "CORP\admin" binds as "admin"; the stripped name is also what the
            // recursive calls receive.
            username = StripDomainFromUserName(username);

            List<string> results = new List<string>();

            if (_groupsInProgress == null)
                _groupsInProgress = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Add returns false when this group is already being expanded higher up on this
            // thread, so a cycle such as A in B in A ends here with an empty array. This return
            // sits outside the try, so the finally does not remove the entry owned by the outer
            // call.
            if (!_groupsInProgress.Add(group))
                return results.ToArray();

            try
            {
                using (var directoryEntry = new DirectoryEntry("LDAP://" + ldapServerPath, username, password))
                using (var searcher = new DirectorySearcher(directoryEntry, "(&(cn=" + EscapeLdapFilterValue(group) + ")(objectClass=group))"))
                {
                    SearchResult result = searcher.FindOne();

                    if (result != null)
                    {
                        for (int counter = 0; counter < result.Properties["member"].Count; counter++)
                        {
                            // Each member value is a distinguished name: "CN=Jane
                            // Doe,OU=Staff,DC=corp" is cut at its first comma to "CN=Jane Doe",
                            // and the "CN=" is then removed, leaving "Jane Doe".
                            string userdata = result.Properties["member"][counter].ToString();
                            userdata = userdata.Substring(0, userdata.IndexOf(",", 0));
                            userdata = userdata.Replace("CN=", string.Empty);
                            // Need to trim again without the CN...
                            userdata = userdata.Trim();
                            // The duplicate check is a case-sensitive linear search. Each new
                            // member is then looked up as a group; a plain user matches no group
                            // object and adds nothing.
                            if (results.IndexOf(userdata) < 0)
                            {
                                results.Add(userdata);

                                // Recursive call
                                var userGroups = GetGroupMembers(ldapServerPath, userDomain, userdata, username, password, verbose);
                                foreach (string subgroups in userGroups)
                                {
                                    if (results.IndexOf(subgroups) < 0)
                                    {
                                        results.Add(subgroups);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                if (verbose)
                    AppServices.Dialogs.ShowMessage(ex.Message, false);
                // Null, not an empty array, marks a failure, so callers can tell it apart from a
                // group with no members.
                return null;
            }
            finally
            {
                // Removing the group once its expansion ends lets it be expanded again where it
                // appears under another branch.
                _groupsInProgress.Remove(group);
            }

            return results.ToArray();
        }

        public static string FormatQualifiedName(string domain, string value)
        {
            // Checks run in order: no domain returns the value as is (even null), an empty value
            // gives "", and a value holding any separator is kept; otherwise ("CORP", "bob") gives
            // "CORP\bob".
            if (string.IsNullOrEmpty(domain))
            {
                return value;
            }

            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            if (ContainsDomainSeparator(value))
            {
                return value;
            }

            return domain + @"\" + value;
        }

        public static string[] GetUserGroups(string ldapServerPath, string userDomain, string username, string password, bool verbose = false)
        {
            username = StripDomainFromUserName(username);

            List<string> results = new List<string>();

            try
            {
                using (var directoryEntry = new DirectoryEntry("LDAP://" + ldapServerPath, username, password))
                using (var searcher = new DirectorySearcher(directoryEntry, StringTable.ReadString(546292) + EscapeLdapFilterValue(username) + StringTable.ReadString(527280)))
                {
                    SearchResult result = searcher.FindOne();

                    if (result != null)
                    {
                        for (int counter = 0; counter < result.Properties["member"].Count; counter++)
                        {
                            string userdata = result.Properties["member"][counter].ToString();
                            userdata = userdata.Substring(0, userdata.IndexOf(",", 0));
                            userdata = userdata.Replace("CN=", string.Empty);
                            userdata = userdata.Trim();

                            // Direct entries are added without a duplicate check, while names from
                            // the nested expansion are added only if absent.
                            results.Add(userdata);
                        
                            // Recursive call
                            var userGroups = GetGroupMembers(ldapServerPath, userDomain, userdata, username, password, verbose);
                            foreach (string subgroups in userGroups)
                            {
                                if (results.IndexOf(subgroups) < 0)
                                {
                                    results.Add(subgroups);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                if (verbose)
                    AppServices.Dialogs.ShowMessage(ex.Message, false);
                return null;
            }

            return results.ToArray();
        }

        public static bool IsQualifiedUserName(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                return false;
            }

            // The first separator of either kind must come after at least one character:
            // "bob@corp" is qualified, "@corp" is not.
            int index = username.IndexOfAny(new[] { '\\', '@' });
            return index > 0;
        }

        public static string FormatUserNameForDomain(string username, string domain, ConnectionUserNameFormat format)
        {
            string cleanUserName = string.Empty;

            // A blank domain returns the user name untouched, whatever the format.
            if (string.IsNullOrWhiteSpace(domain))
            {
                return username;
            }

            // In the patterns, {0} is the domain and {1} the user. A format value not listed
            // leaves the pattern empty, and string.Format then returns an empty string.
            switch (format)
            {
                case ConnectionUserNameFormat.Username:
                    return username;
                case ConnectionUserNameFormat.AtSignFormat:
                    cleanUserName = "{1}@{0}";
                    break;
                case ConnectionUserNameFormat.DomainBackSlashUsername:
                    cleanUserName = "{0}\\{1}";
                    break;
            }

            if (ContainsDomainSeparator(username))
            {
                string tmpName = StripDomainFromUserName(username);
                return string.Format(cleanUserName, domain, tmpName);
            }

            return string.Format(cleanUserName, domain, username);
        }

        public static string StripDomainFromUserName(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                return username;
            }

            int index = username.IndexOfAny(new[] { '\\', '@' });
            if (index < 0)
            {
                return username;
            }

            // The backslash wins over @: everything after the first backslash is kept, so
            // "CORP\bob@x" gives "bob@x", while "bob@corp" gives "bob".
            index = username.IndexOf('\\');
            if (index > -1)
            {
                return username.Substring(index + 1, username.Length - index - 1);
            }

            index = username.IndexOf('@');
            if (index > -1)
            {
                return username.Substring(0, index);
            }

            return username;
        }

        public static bool TryParseUserName(string domainAndUsername, out string username, out string domain)
        {
            if (string.IsNullOrWhiteSpace(domainAndUsername))
            {
                username = string.Empty;
                domain = string.Empty;
                return false;
            }

            bool containsBackSlash = domainAndUsername.Contains(@"\");
            bool containsAtSymbol = domainAndUsername.Contains(@"@");

            // A value mixing both separators is rejected rather than guessed at.
            if (containsAtSymbol && containsBackSlash)
            {
                username = string.Empty;
                domain = string.Empty;
                return false;
            }

            if (!containsAtSymbol && !containsBackSlash)
            {
                // A bare name parses as the user with an empty domain, and the result is still
                // true.
                username = domainAndUsername;
                domain = string.Empty;
                return true;
            }

            if (containsAtSymbol)
            {
                var tmpSplit = domainAndUsername.Split(new[] { '@' });

                if (tmpSplit.Length != 2)
                {
                    username = string.Empty;
                    domain = string.Empty;
                    return false;
                }

                username = tmpSplit[0];
                domain = tmpSplit[1];
                return true;
            }

            if (containsBackSlash)
            {
                // Exactly one backslash is required, with the domain on the left: "CORP\bob" gives
                // domain "CORP" and user "bob".
                var tmpSplit = domainAndUsername.Split(new[] { '\\' });

                if (tmpSplit.Length != 2)
                {
                    username = string.Empty;
                    domain = string.Empty;
                    return false;
                }
                username = tmpSplit[1];
                domain = tmpSplit[0];
                return true;
            }

            username = string.Empty;
            domain = string.Empty;
            return false;
        }

        /// <summary>
        /// Escapes the characters that are special in an LDAP filter value as a backslash plus two
        /// hex digits, so "Sales (EU)*" becomes "Sales \28EU\29\2a". The backslash itself is
        /// escaped so that input cannot start an escape sequence of its own.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder builder = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        builder.Append(@"\5c");
                        break;
                    case '*':
                        builder.Append(@"\2a");
                        break;
                    case '(':
                        builder.Append(@"\28");
                        break;
                    case ')':
                        builder.Append(@"\29");
                        break;
                    case '\0':
                        builder.Append(@"\00");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }

            return builder.ToString();
        }
    }
}
