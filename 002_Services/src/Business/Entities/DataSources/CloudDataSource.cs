/*
 * Connects to the online data source service: the constructor stores the server, user name,
 * password (kept as a SecureString) and service type, and ConnectClient signs in through a lazily
 * built proxy client and returns that client only on a successful result. GetDriveDataSourceInfos
 * and the ICloudDataSource Login both go through ConnectClient. The cached client is shared by all
 * members. ServiceType must be set before the first Client access, because the client is built
 * once and is not rebuilt when the type changes. Logoff and Dispose drop the signed-in state and
 * the stored password, and Dispose also clears the cached client reference.
 */
using System;
using System.Security;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace App.Connections
{
    public class CloudDataSource : IDisposable, ICloudDataSource
    {

        /// <summary>
        /// Gets or sets a value indicating whether this instance is logged.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is logged; otherwise, <c>false</c>.
        /// </value>
        public bool IsLogged
        {
            // Set to true only by ConnectClient on a successful or grace-period sign-in, and back
            // to false by Logoff.
            get;
            private set;
        }

        #region Properties
        private SecureString _password;
        /// <summary>
        /// Gets or sets the Password.
        /// </summary>
        public string Password
        {
            // Each read converts the SecureString back to a plain string, and each write builds a
            // new SecureString from the value.
            get { return StringUtils.FromSecureString(_password); }
            private set { _password = StringUtils.ToSecureString(value); }
        }
        string _server;
        /// <summary>
        /// Gets or sets the Server.
        /// </summary>
        public string Server
        {
            get { return _server; }
            private set { _server = value; }
        }

        RDMOServiceType _serviceType;

        /// <summary>
        /// Gets or sets the type of the service.
        /// </summary>
        /// <value>
        /// The type of the service.
        /// </value>
        public RDMOServiceType ServiceType
        {
            get { return _serviceType; }
            // Only read when Client first builds the client, so a later change has no effect until
            // the cached client is cleared.
            set { _serviceType = value; }
        }

        bool _useDefaultDaldevelOnlineCredentials;
        /// <summary>
        /// Gets or sets a value indicating whether [use default data credentials].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use default data credentials]; otherwise, <c>false</c>.
        /// </value>
        public bool UseDefaultDaldevelOnlineCredentials
        {
            get { return _useDefaultDaldevelOnlineCredentials; }
            private set { _useDefaultDaldevelOnlineCredentials = value; }
        }
        string _userName;
        /// <summary>
        /// Gets or sets the User Name.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            private set { _userName = value; }
        }

        private IRDMOClient _webClient;

        private IRDMOClient Client
        {
            get
            {
                // Built on first use and reused afterwards; each client type receives this data
                // source as its constructor argument.
                if (_webClient == null)
                {
                    switch (this.ServiceType)
                    {
                        case RDMOServiceType.RestWebAPi:
                            _webClient = new Daldevel.RemoteDesktopManager.RDMOProxy.RDMOWebApiClient(this);
                            break;
                        case RDMOServiceType.WebService:
                            _webClient = new Daldevel.RemoteDesktopManager.RDMOProxy.RDMOWebServiceClient(this);
                            break;
                        // Any type other than RestWebAPi falls back to the web service client.
                        default:
                            _webClient = new Daldevel.RemoteDesktopManager.RDMOProxy.RDMOWebServiceClient(this);
                            break;
                    }
                }
                return _webClient;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudDataSource"/> class.
        /// </summary>
        public CloudDataSource(string server, string userName, string password, bool useDefaultDaldevelOnlineCredentials, RDMOServiceType serviceType)
        {
            Server = server;
            UserName = userName;
            Password = password;
            UseDefaultDaldevelOnlineCredentials = useDefaultDaldevelOnlineCredentials;
            ServiceType = serviceType;
        }
        #endregion

        #region Functions

        /// <summary>
        /// Clears the cached client reference so a later Client access builds a new one, then
        /// disposes and clears the SecureString password.
        /// </summary>
        public void Dispose()
        {
            if (_webClient != null)
            {
                _webClient = null;
            }

            if (_password != null)
            {
                _password.Dispose();
                _password = null;
            }
        }

        public RDMODriveDataSourceInfo[] GetDriveDataSourceInfos()
        {
            // The cached client is replaced by the sign-in result, so after a failed or canceled
            // sign-in it is null and the next Client access builds a fresh client.
            _webClient = ConnectClient();

            // A failed sign-in yields an empty array rather than null.
            if (_webClient == null)
                return new RDMODriveDataSourceInfo[0];

            return _webClient.GetDriveDataSources();
        }

        /// <summary>
        /// Signs in to the online service and returns the connected client.
        /// </summary>
        /// <returns>The connected client, or <c>null</c> when the sign in failed or was canceled.</returns>
        public IRDMOClient ConnectClient()
        {
            // Without a server nothing is attempted and no dialog is shown.
            if (String.IsNullOrEmpty(Server))
                return null;

            var client = Client;
            // Cleared on every attempt so that a cancel from an earlier call does not carry over;
            // it is set again only when the credential prompt is canceled.
            client.UserCanceled = false;

            // Variables in the stored credentials are expanded by VariableExpander and written
            // back, so the expanded values are what later calls start from.
            UserName = VariableExpander.ExpandPath(UserName);
            Password = VariableExpander.ExpandPath(Password);

            // With default online credentials, the shared CloudAccount must be signed in first; if
            // its own login fails the method returns null before contacting the client, and
            // otherwise its user name and password replace the stored ones.
            if (UseDefaultDaldevelOnlineCredentials)
            {
                if (!CloudAccount.IsLogged)
                {
                    if (!CloudAccount.Login(!AppConfig.ActionQueueSettings.RDMOAutomaticSignIn, false, RDMOLoginDialogSource.Login))
                        return null;
                }

                UserName = CloudAccount.UserName;
                Password = CloudAccount.Password;
            }

            bool doLogin = true;
            RDMOLoginInfo info = null;

            // First attempt with the current credentials, run while a wait progress dialog is
            // shown; info stays null if Login returns null.
            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.ConnectingToRemoteDesktopManagerOnline, () =>
            {
                info = client.Login(UserName, Password);
            });


            // Only Success and SuccessInGracePeriod skip the second attempt; a null info or any
            // other result, for example UserNotFound, leads to the credential step below.
            if (info != null)
            {
                if (info.Result == RDMOLoginResult.Success || info.Result == RDMOLoginResult.SuccessInGracePeriod)
                {
                    doLogin = false;
                }
            }

            if (doLogin)
            {
                bool doReturn = false;

                // The user is prompted unless the shared account is signed in under the same user
                // name, in which case its password is reused without a prompt.
                if ((CloudAccount.UserName != UserName) || !CloudAccount.IsLogged)
                {
                    var par = AppServices.Dialogs.AskCredentials(UserName, Password, false);

                    if (par.Canceled)
                    {
                        client.UserCanceled = true;
                        doReturn = true;
                    }
                    else
                    {
                        // The prompt's Email value becomes the user name for the retry.
                        Password = par.Password;
                        UserName = par.Email;
                    }
                }
                else
                {
                    Password = CloudAccount.Password;
                }

                // On cancel no second login is made, and UserCanceled stays true for the caller to
                // inspect.
                if (doReturn)
                    return null;
            }


            if (doLogin)
            {
                // Second and last attempt; there is no further retry if it also fails.
                AppServices.Dialogs.ShowWaitProgress(ErrorMessages.ConnectingToRemoteDesktopManagerOnline, () =>
                {
                    info = client.Login(UserName, Password);
                });
            }


            // A null result from either attempt returns null without an error dialog.
            if (info == null)
                return null;

            switch (info.Result)
            {
                case RDMOLoginResult.Success:
                case RDMOLoginResult.SuccessInGracePeriod:
                    // The login info is passed to PersistHeader before the client is returned; a
                    // grace-period sign-in still succeeds but also shows a warning.
                    client.PersistHeader(info);
                    IsLogged = true;

                    if (info.Result == RDMOLoginResult.SuccessInGracePeriod)
                    {
                        AppServices.Dialogs.ShowWarning(ErrorMessages.YourRemoteDesktopManagerOnlineSubscriptionIsExpiredYouAreInGracePeriod);
                    }

                    return client;
                case RDMOLoginResult.DataSourceDisabled:
                    AppServices.Dialogs.ShowError(ErrorMessages.YourRemoteDesktopManagerOnlineDataSourceIsDisabled);
                    return null;
                case RDMOLoginResult.DataSourceSubscriptionExpired:
                    AppServices.Dialogs.ShowError(ErrorMessages.YourRemoteDesktopManagerOnlineDataSourceSubscriptionIsExpiredOnlyTheOwnerCanConnect);
                    return null;
                case RDMOLoginResult.DataSourceSubscriptionInvalid:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.TheCurrentDataSourceSubscriptionIsInvalid, false);
                    return null;
                case RDMOLoginResult.DataSourceTooManyActiveUsers:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.TooManyUsersConfiguredForTheCurrentRemoteDesktopManagerOnlineSubscription, false);
                    return null;
                case RDMOLoginResult.UserDisabled:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.TheUserIsDisabled, false);
                    return null;
                case RDMOLoginResult.UserIsLocked:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.TheUserIsLocked, false);
                    return null;
                case RDMOLoginResult.UserNotFound:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.TheUserIsNotFound, false);
                    return null;
                case RDMOLoginResult.UserNotApproved:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.TheUserIsNotApproved, false);
                    return null;
                case RDMOLoginResult.DataSourceNoExist:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.InvalidOrDeletedDataSource, false);
                    return null;
                // Any result not listed above, such as a wrong password, shows the generic
                // check-your-credentials message.
                default:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, false);
                    return null;
            }
        }

        /// <summary>
        /// Logs off from the online service.
        /// </summary>
        /// <param name="resetCredentials">if set to <c>true</c> the stored password is cleared.</param>
        public void Logoff(bool resetCredentials = true)
        {
            IsLogged = false;

            // Client is read through the property, so if no client is cached, one is built just to
            // be reset.
            Client.ResetWebClient();

            if (resetCredentials)
            {
                // Only the password is cleared; the user name, server and service type are kept
                // for a later ConnectClient.
                _password = null;
            }
        }

        #endregion



        #region ICloudDataSource Members

        void ICloudDataSource.Login()
        {
            // Runs the full sign-in flow, including any dialogs, for its effect on IsLogged; the
            // returned client is not passed on.
            IRDMOClient client = ConnectClient();
        }

        #endregion
    }
}
