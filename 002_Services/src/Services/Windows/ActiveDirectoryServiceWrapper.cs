/*
 * UserNameService exposes the static name helpers through IUserNameFormatter under the name
 * "ActiveDirectory", passing each call unchanged to UserNameHelper. It keeps no state, so any
 * instance behaves the same.
 */
namespace App.Connections
{
    public class UserNameService : IUserNameFormatter, INamed
    {
        public string Name
        {
            get
            {
                // A fixed string, so every instance reports the same name through INamed.
                return "ActiveDirectory";
            }
        }

        public bool ContainsDomainSeparator(string value)
        {
            return UserNameHelper.ContainsDomainSeparator(value);
        }

        public string QualifyUserName(string username, string domain)
        {
            return UserNameHelper.QualifyUserName(username, domain);
        }

        public string GetDomainFromUserName(string username)
        {
            return UserNameHelper.GetDomainFromUserName(username);
        }

        public string FormatQualifiedName(string domain, string value)
        {
            return UserNameHelper.FormatQualifiedName(domain, value);
        }

        public string StripDomainFromUserName(string username)
        {
            return UserNameHelper.StripDomainFromUserName(username);
        }

        public bool TryParseUserName(string domainAndUsername, out string username, out string domain)
        {
            // The outputs come straight from the helper: both are empty strings whenever it
            // returns false.
            return UserNameHelper.TryParseUserName(domainAndUsername, out username, out domain);
        }
    }
}
