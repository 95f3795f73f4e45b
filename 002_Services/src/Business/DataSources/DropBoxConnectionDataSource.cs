/*
 * Stores a list of connections as one serialized file in a Dropbox folder and serves it as a data
 * source. Reads go through DownloadConnections: it authenticates via RefreshAccess, using either
 * the stored token and secret or a prompt when AlwaysAskForPassword is set, then fetches and
 * deserializes the file and retries failures with a counter. Writes build a full list and hand it
 * to SaveConnectionList, which uploads the whole serialized list and can park it in buffer for
 * FlushBuffer to push again. While IsSynchronizing is set, additions collect in batchConnections
 * and FlushBatch merges them in one upload. The cached client, the last uploaded text with its
 * time and the last good list are state shared by all these calls.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using DropNet;
using DropNet.Models;
using DropNet.Exceptions;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Data;
using Daldevel.RemoteDesktopManager.Properties;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using Daldevel.Utils;
using App.Connections;

#endregion

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class DropBoxConnectionDataSource : DataSourceBase
    {
        #region Constructor

        /// <summary>
        /// UserToken and UserSecret are set to empty through their setters, which store empty Safe*
        /// values without calling EncryptString.
        /// </summary>
        public DropBoxConnectionDataSource()
        {
            this.UserToken = string.Empty;
            this.UserSecret = string.Empty;
            this.AutoRefreshInterval = 300;
            this.UseCurrentDropBoxSession = true;
            this.ManualAuthentication = false;
            this.UseExpect100Continue = false;
            this.ForceSsl3 = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Locking is offered only when MasterKey or UnlockString holds a non-empty value.
        /// </summary>
        public override bool AllowLock
        {
            get { return !Daldevel.Utils.StringUtils.IsNullOrEmpty(this.MasterKey) || !Daldevel.Utils.StringUtils.IsNullOrEmpty(this.UnlockString); }
        }

        [DefaultValue(false)]
        public bool AllowRetry { get; set; }

        public override ImageResource DashboardImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DashboardDropBoxLarge); }
        }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.Dropbox; }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get { return DataSourceUsage.LastChanged; }
        }

        /// <summary>
        /// Never returns null: a null assignment reads back as an empty string, so
        /// FileUtils.Combine and UploadFile always receive a string.
        /// </summary>
        public string Directory
        {
            get { return directory ?? string.Empty; }
            set { directory = value; }
        }

        public string Email { get; set; }

        public string FileName { get; set; }

        [DefaultValue(false)]
        public bool ForceSsl3 { get; set; }

        public override ImageResource ImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceDropBoxLarge); }
        }

        public override ImageResource ImageSmall
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceDropBoxSmall); }
        }

        public override bool IsUpgradeRequired
        {
            get { return false; }
        }

        [DefaultValue(false)]
        public bool ManualAuthentication { get; set; }

        /// <summary>
        /// Not serialized; the value persists only as SafePassword ciphertext. Null or empty input
        /// stores an empty string, and an empty SafePassword reads back as empty without calling
        /// DecryptString.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                if (string.IsNullOrEmpty(this.SafePassword)) return string.Empty;
                return SecurityContext.DecryptString(this.SafePassword, GetCryptographyKey());
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.SafePassword = string.Empty;
                    return;
                }
                this.SafePassword = SecurityContext.EncryptString(value, GetCryptographyKey());
            }
        }

        /// <summary>
        /// Serialized ciphertext behind Password; the same pattern pairs SafeUserSecret with
        /// UserSecret and SafeUserToken with UserToken.
        /// </summary>
        public string SafePassword { get; set; }

        [DefaultValue("")]
        public string SafeUserSecret { get; set; }

        [DefaultValue("")]
        public string SafeUserToken { get; set; }

        /// <summary>
        ///     Default value should be true an datasources
        /// </summary>
        public override bool SupportMasterKey
        {
            get { return true; }
        }

        public override string TypeName
        {
            get { return RDMCore.DataSourceTypeName_DropBox; }
        }

        [DefaultValue(true)]
        public bool UseCurrentDropBoxSession { get; set; }

        [DefaultValue(false)]
        public bool UseExpect100Continue { get; set; }

        /// <summary>
        /// Same encrypt-on-set and decrypt-on-get scheme as Password, backed by SafeUserSecret.
        /// </summary>
        [XmlIgnore]
        public string UserSecret
        {
            get
            {
                if (string.IsNullOrEmpty(this.SafeUserSecret)) return string.Empty;
                return SecurityContext.DecryptString(this.SafeUserSecret, GetCryptographyKey());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.SafeUserSecret = string.Empty;
                    return;
                }
                this.SafeUserSecret = SecurityContext.EncryptString(value, GetCryptographyKey());
            }
        }

        /// <summary>
        /// Same scheme, backed by SafeUserToken; RefreshAccess reads this together with UserSecret
        /// to build the client login.
        /// </summary>
        [XmlIgnore]
        public string UserToken
        {
            get
            {
                if (string.IsNullOrEmpty(this.SafeUserToken)) return string.Empty;
                return SecurityContext.DecryptString(this.SafeUserToken, GetCryptographyKey());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.SafeUserToken = string.Empty;
                    return;
                }
                this.SafeUserToken = SecurityContext.EncryptString(value, GetCryptographyKey());
            }
        }

        [XmlIgnore]
        public override int DatabaseVersion
        {
            // Always 0, and the setter discards whatever is assigned.
            get { return 0; } //No sense for this data source
            set { }
        }

        private List<Connection> BatchConnections
        {
            get { return this.batchConnections; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only base settings are copied when the target is not a DropBoxConnectionDataSource.
        /// Secrets pass through the decrypting getters and encrypting setters, so the target holds
        /// its own ciphertext.
        /// </summary>
        public override void CopySettingsTo(DataSource2 dataSource)
        {
            base.CopySettingsTo(dataSource);
            var dropBoxDataSource = (object)dataSource as DropBoxConnectionDataSource;
            if (dropBoxDataSource == null) return;
            dropBoxDataSource.FileName = this.FileName;
            dropBoxDataSource.Email = this.Email;
            dropBoxDataSource.AlwaysAskForPassword = this.AlwaysAskForPassword;
            dropBoxDataSource.AllowRetry = this.AllowRetry;
            dropBoxDataSource.Password = this.Password;
            dropBoxDataSource.Directory = this.Directory;
            dropBoxDataSource.UserSecret = this.UserSecret;
            dropBoxDataSource.UserToken = this.UserToken;
            dropBoxDataSource.UseCurrentDropBoxSession = this.UseCurrentDropBoxSession;
        }

        /// <summary>
        /// Outside synchronization the batch list is replaced by a fresh download. The download
        /// runs before Clear, so if it throws, the batch list stays as it was. During
        /// synchronization pending additions are kept.
        /// </summary>
        public override void LoadBatchConnections()
        {
            if (!this.IsSynchronizing)
            {
                Connection[] connectionsArray = DownloadConnections();
                this.BatchConnections.Clear();
                this.BatchConnections.AddRange(connectionsArray);
            }
            base.LoadBatchConnections();
        }

        /// <summary>
        /// During synchronization the in-memory batch list is uploaded. Otherwise a freshly
        /// downloaded list is uploaded. bufferOnError is true, so a failed upload still returns
        /// true after buffering.
        /// </summary>
        public override bool UpdateConnection(Connection connection)
        {
            List<Connection> connectionList;

            if (this.IsSynchronizing)
            {
                connectionList = this.BatchConnections;
            }
            else
            {
                connectionList = new List<Connection>();

                Connection[] existing = DownloadConnections();
                if (!Daldevel.Utils.ArrayUtils.IsNullOrEmpty(existing))
                {
                    connectionList.AddRange(existing);
                }
            }

            var existsAlready = DataSource2.ExistsAlready(connectionList, connection);
            return this.SaveConnectionList(connectionList, true);
        }

        /// <summary>
        /// Base work runs first. Outside synchronization, the batch is then merged with the remote
        /// list and uploaded; the save result is not used.
        /// </summary>
        public override void FlushBatch()
        {
            base.FlushBatch();

            if (!this.IsSynchronizing)
            {
                var saved = this.MergeAndSave(this.BatchConnections);
            }
        }

        /// <summary>
        ///     Return available connections from Dropbox
        /// </summary>
        public override Connection[] DownloadConnections()
        {
            // A client that exists without a UserLogin ends the call with a message key instead of
            // entering the retry loop.
            if (this.dropNetclient != null && this.dropNetclient.UserLogin == null)
            {
                throw new Exception("M_S_S_DS_DROPBOX_LOGIN_REQUIRED");
            }
            // Within 15 seconds of a successful upload, the text just written is returned without
            // a network round trip. For example, after a save at time t, a call at t+10s
            // deserializes lastSyncString, while a call at t+16s downloads.
            if (this.dropBoxLastSave.AddSeconds(15) > DateTime.Now)
            {
                return base.DeserializeConnections(this.lastSyncString);
            }
            // Counts attempts from 0 to 2. The loop ends at 3, but the AllowRetry path can reset
            // the counter.
            var retryCount = 0;

            while (retryCount < 3)
            {
                // ServicePointManager settings are process-wide, so each attempt saves them and
                // the finally block restores them. Forcing TLS 1.2 without Expect: 100-continue
                // thus lasts only for this attempt.
                var originalProtocol = ServicePointManager.SecurityProtocol;
                var originalExpect100Continue = ServicePointManager.Expect100Continue;

                try
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ServicePointManager.Expect100Continue = false;

                    // silent is false only when retryCount is 2, so the re-validate alert from a
                    // failed credential check appears on the third attempt alone. A null result
                    // moves to the next attempt without any delay.
                    var result = this.RefreshAccess(retryCount != 2);
                    if (result == null)
                    {
                        retryCount++;
                        continue;
                    }
                    // The thrown CancelledException reaches the outer catch and its non-REST
                    // branch. There it is rethrown as a CancelledException when retryCount is
                    // below 2, and as the maximum-retries exception otherwise.
                    if (result.Cancel)
                        throw new CancelledException(); // cancel by user

                    // Pushes any list left over from a failed save before reading, so the
                    // downloaded file already contains it.
                    this.FlushBuffer();
                    var data = this.dropNetclient.GetFile(Daldevel.Utils.FileUtils.Combine(this.Directory, this.FileName));

                    // A missing or empty payload yields an empty array and skips deserialization.
                    if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(data))
                        return new Connection[] {};

                    var dataString = Encoding.UTF8.GetString(data);

                    try
                    {
                        var connections = base.DeserializeConnections(dataString);

                        // Keeps the parsed list as the fallback that later 500 or default REST
                        // failures return.
                        this.lastConnections = base.DeserializeConnections(dataString);
                        return connections;
                    }
                    catch (Exception e)
                    {
                        // Raw content is shown only when deserialization fails on the third
                        // attempt. Every failure is rethrown into the outer handler, which logs it
                        // and may retry.
                        if (retryCount == 2)
                        {
                            if (e is DeserializationException)
                            {
                                AppServices.Dialogs.ShowError(
                                    ErrorMessages.UnableToDeserializeTheDropboxContentCrLfX + dataString, false);
                            }
                        }
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    // Every failure is logged first; DropboxRestException failures are then
                    // handled by HTTP status and all others by the retry branch below.
                    ConnectionLogHelper.LogError(ex, true);
                    var dropBoxRestException = ex as DropboxRestException;
                    if (dropBoxRestException != null)
                    {
                        switch (dropBoxRestException.StatusCode)
                        {
                            // A missing file means nothing has been saved yet, so the result is an
                            // empty list and the next save creates the file.
                            case HttpStatusCode.NotFound:
                                return new Connection[] {}; //file doesn't appears to exist.
                            // Server errors are retried after 2 seconds. On the third attempt the
                            // client is dropped and the last good list is returned instead of an
                            // error.
                            case HttpStatusCode.InternalServerError:
                                if (retryCount >= 2)
                                {
                                    this.dropNetclient = null;
                                    return this.lastConnections;
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(2000);
                                    retryCount++;
                                    continue;
                                }
                            // Alerts the user and then rethrows; the finally block still restores
                            // the protocol settings.
                            case HttpStatusCode.ServiceUnavailable:
                                AppServices.Dialogs.UserAlert(ErrorMessages.DropBoxServiceUnavailable, false);
                                throw;
                            case HttpStatusCode.Unauthorized:
                                AppServices.Dialogs.UserAlert(
                                    ErrorMessages.UnableConnectDropboxYourAccountMayNeedsBeValidateAgain, false);
                                throw;
                            default:
                                // The response is URL-decoded and token pairs are stripped before
                                // logging. For example, "a=1&oauth_token=x&oauth_token_secret=y"
                                // becomes "a=1&&". The first pattern cannot match
                                // "oauth_token_secret=", because an underscore follows
                                // "oauth_token", so the second replace is needed.
                                string dropBoxContent = string.Empty;
                                if (dropBoxRestException.Response != null)
                                {
                                    if (!string.IsNullOrEmpty(dropBoxRestException.Response.Content))
                                    {
                                        dropBoxContent = dropBoxRestException.Response.Content;
                                        dropBoxContent = HttpUtility.UrlDecode(dropBoxContent);
                                        if (dropBoxContent != null)
                                        {
                                            dropBoxContent = Regex.Replace(dropBoxContent, "oauth_token=[^&]*", string.Empty);
                                            dropBoxContent = Regex.Replace(dropBoxContent, "oauth_token_secret=[^&]*", string.Empty);
                                        }
                                        ConnectionLogHelper.LogError(dropBoxContent);
                                    }
                                }
                                // Dropping the client makes the next RefreshAccess authenticate
                                // again from scratch.
                                this.dropNetclient = null;

                                // In any OfflineMode other than NoChange, the error goes to the
                                // caller instead of being retried or replaced by cached data.
                                if (this.OfflineMode != OfflineMode.NoChange)
                                {
                                    throw;
                                }

                                // Without AllowRetry, the last good list is returned; before any
                                // successful read or buffered save, that list is an empty array.
                                if (!this.AllowRetry)
                                {
                                    return this.lastConnections;
                                }
                                else
                                {
                                    // With AllowRetry, the user is asked on every third attempt.
                                    // OK resets the counter, so the sequence is 2, then 0, then 1
                                    // after the sleep, and the loop continues until success or
                                    // Cancel.
                                    if (retryCount >= 2)
                                    {
                                        if (!AppServices.Dialogs.UserAlertOkCancel(
                                            string.Format(
                                                ErrorMessages.UnableToRetrieveDatasourceInformationsFromDropBoxXY,
                                                dropBoxContent, string.Empty)))
                                        {
                                            throw;
                                        }

                                        retryCount = 0;
                                    }

                                    //infinite loop until user cancel or error is resolved.
                                    System.Threading.Thread.Sleep(2000);
                                    retryCount++;
                                    continue;
                                }
                        }
                    }
                    else
                    {
                        // Non-REST errors get two retries 2 seconds apart; on the third attempt
                        // the maximum-retries exception is thrown.
                        if (retryCount >= 2)
                        {
                            throw new Exception(ErrorMessages.MaximumNumberOfRetriesExceededConnectionAborted);
                        }
                        if (ex is CancelledException)
                        {
                            throw new CancelledException();
                        }
                        System.Threading.Thread.Sleep(2000);
                        retryCount++;
                        continue;
                    }
                }
                finally
                {
                    // Runs on every exit from an attempt, including continue and return, so the
                    // global settings never stay modified.
                    ServicePointManager.Expect100Continue = originalExpect100Continue;
                    ServicePointManager.SecurityProtocol = originalProtocol;
                }
            }
            // Checked path by path, the counter reaches 3 only when RefreshAccess returns null
            // with retryCount at 2. A failed credential check therefore reaches the caller as a
            // cancellation.
            throw new CancelledException();
        }

        /// <summary>
        /// During synchronization the connection is only appended to the batch, and true is
        /// returned with no network access. Otherwise it is appended to a fresh download, a null
        /// connection is skipped, and the whole list is saved with buffering.
        /// </summary>
        public override bool? AddConnection(Connection connection)
        {
            if (this.IsSynchronizing)
            {
                batchConnections.Add(connection);
                return true;
            }
            else
            {
                var connections = new List<Connection>();
                var existing = this.DownloadConnections();
                if (!Daldevel.Utils.ArrayUtils.IsNullOrEmpty(existing))
                {
                    connections.AddRange(existing);
                }

                if (connection != null)
                {
                    var existsAlready = DataSource2.ExistsAlready(connections, connection);
                    connections.Add(connection);
                }

                return this.SaveConnectionList(connections, true);
            }
        }

        /// <summary>
        /// buffer is cleared before saving. If the save fails, CheckForError re-arms it with the
        /// same list for the next flush, instead of leaving the old array in place.
        /// </summary>
        public void FlushBuffer()
        {
            if (this.buffer == null) return;
            var list = this.buffer.ToList();
            this.buffer = null;
            var save = this.SaveConnectionList(list, true);
        }

        /// <summary>
        /// Downloaded entries come first and incoming ones are appended in order, so 3 downloaded
        /// and 2 batched connections upload as 5 entries. Even an empty connectionList still
        /// triggers a download and an upload.
        /// </summary>
        public bool? MergeAndSave(List<Connection> connectionList)
        {
            var connections = new List<Connection>();
            var existing = this.DownloadConnections();
            if (!Daldevel.Utils.ArrayUtils.IsNullOrEmpty(existing))
            {
                connections.AddRange(existing);
            }

            if (connectionList.Count > 0)
            {
                foreach (var connection in connectionList)
                {
                    var existsAlready = DataSource2.ExistsAlready(connections, connection);
                    connections.Add(connection);
                }
            }
            return SaveConnectionList(connections, true);
        }

        /// <summary>
        /// Sets a default data source name and the file name used under Directory.
        /// </summary>
        public override void InitializeDefaults()
        {
            base.InitializeDefaults();
            this.Name = RDMCore.DataSourceTypeName_DropBox;
            this.FileName = "Daldevel_RDM.rdm";
        }

        /// <summary>
        /// Pushes a list left in buffer by an earlier failed save before the source closes.
        /// </summary>
        public override void OnClosing()
        {
            base.OnClosing();
            this.FlushBuffer();
        }

        /// <summary>
        /// Returns the same constant on every call, so Safe* values serialized in one run decrypt
        /// with the same key in a later one.
        /// </summary>
        private static string GetCryptographyKey()
        {
            return "ENCRYPTION_KEY_PLACEHOLDER";
        }

        /// <summary>
        /// Never prompts about an invalid stored token, because silent is true; it returns true
        /// only for a non-cancelled session.
        /// </summary>
        private bool HasDropboxAccess()
        {
            var result = this.RefreshAccess(true);
            return result != null && !result.Cancel;
        }

        /// <summary>
        /// A cached client is reused without checking it again. Otherwise a client is built from
        /// the prompt or from the stored token and secret, and an AccountInfo call verifies it.
        /// Exceptions are logged and become null, which DownloadConnections counts as an ordinary
        /// failed attempt.
        /// </summary>
        private DropBoxSession RefreshAccess(bool silent)
        {
            if (this.dropNetclient != null)
            {
                return new DropBoxSession(this.dropNetclient);
            }

            try
            {
                if (this.AlwaysAskForPassword)
                {
                    return AskingForUserPassword();
                }

                this.dropNetclient = new DropNetClient(TokenHelper.LeadingText, TokenHelper.TrailingText);
                this.dropNetclient.UserLogin = new UserLogin
                    {
                        Token = this.UserToken,
                        Secret = this.UserSecret
                    };
                //Test for account credentials
                this.accountInfo = this.dropNetclient.AccountInfo();

                // A response without an email counts as rejected credentials; the client is
                // cleared so the next call starts a fresh check.
                if (this.accountInfo == null || this.accountInfo.email == null)
                {
                    this.dropNetclient = null;
                    if (!silent)
                        AppServices.Dialogs.UserAlert(
                            ErrorMessages.UnableConnectDropboxYourAccountMayNeedsBeValidateAgain, false);
                    return null;
                }
                return new DropBoxSession(this.dropNetclient);
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return null;
            }
        }

        /// <summary>
        /// A null ParseToken result means the user cancelled and yields a cancel session. BadToken
        /// yields null with no alert. The token obtained here is used only for this client and is
        /// not written to UserToken or UserSecret.
        /// </summary>
        private DropBoxSession AskingForUserPassword()
        {
            if (this.dropNetclient != null)
            {
                return new DropBoxSession(this.dropNetclient);
            }

            try
            {
                DropboxToken loginWithDropBoxResult = TokenHelper.ParseToken(this.Email);

                if (loginWithDropBoxResult == null)
                {
                    return new DropBoxSession();
                } //Cancel                     

                if (loginWithDropBoxResult.BadToken)
                {
                    return null;
                }

                this.dropNetclient = new DropNetClient(TokenHelper.LeadingText, TokenHelper.TrailingText);
                this.dropNetclient.UserLogin = new UserLogin
                    {
                        Token = loginWithDropBoxResult.Token,
                        Secret = loginWithDropBoxResult.Secret
                    };
                this.accountInfo = this.dropNetclient.AccountInfo();

                if (this.accountInfo == null || this.accountInfo.email == null)
                {
                    return this.CantConnect();
                }
                return new DropBoxSession(this.dropNetclient);
            }
            catch (Exception ex)
            {
                // REST failures also show the email-and-password alert through CantConnect; other
                // exceptions are only logged and yield null.
                DropboxRestException dropBoxRestException = ex as DropboxRestException;
                if (dropBoxRestException != null)
                {
                    if (dropBoxRestException.Response != null)
                        AppServices.ErrorLogger.LogError(dropBoxRestException.Response.ErrorException);
                    return this.CantConnect();
                }
                ConnectionLogHelper.LogError(ex, true);
                return null;
            }
        }

        /// <summary>
        /// Clears the cached client, alerts the user and returns null, which callers treat as a
        /// failed authentication.
        /// </summary>
        private DropBoxSession CantConnect()
        {
            this.dropNetclient = null;
            AppServices.Dialogs.UserAlert(
                ErrorMessages.UnableToConnectToDropboxPleaseVerifyYourEmailAndPassword, false);
            return null;
        }

        /// <summary>
        /// When returnValue is true, the list is stored in buffer for FlushBuffer and as the
        /// lastConnections fallback, and true is returned although nothing was uploaded. When it is
        /// false, nothing is stored.
        /// </summary>
        private bool CheckForError(List<Connection> connectionList, bool returnValue)
        {
            if (returnValue)
            {
                this.buffer = connectionList.ToArray();
                this.lastConnections = connectionList.ToArray();
            }

            return returnValue;
        }

        /// <summary>
        /// Checks access first, then serializes and uploads the complete list in one call. Empty
        /// serialization returns false without buffering. A null upload result buffers regardless
        /// of bufferOnError, while exceptions buffer only when bufferOnError is true.
        /// </summary>
        private bool SaveConnectionList(List<Connection> connectionList, bool bufferOnError)
        {
            try
            {
                if (!this.HasDropboxAccess())
                {
                    return this.CheckForError(connectionList, bufferOnError);
                }

                bool tempBool = DataSource2.ExistsAlready(connectionList, null);
                var serializeToXmlString = this.SerializeToXml(connectionList.ToArray());

                if (string.IsNullOrEmpty(serializeToXmlString))
                {
                    return false;
                }
                var metaData = this.dropNetclient.UploadFile(this.Directory, this.FileName,
                                                             Encoding.UTF8.GetBytes(serializeToXmlString), true, null);

                if (metaData != null)
                {
                    // Recording the uploaded text and its time lets DownloadConnections answer
                    // from memory for the next 15 seconds.
                    this.lastSyncString = serializeToXmlString;
                    this.dropBoxLastSave = DateTime.Now;
                    return true;
                }
                return this.CheckForError(connectionList, true);
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return this.CheckForError(connectionList, bufferOnError);
            }
        }

        /// <summary>
        /// Result of an authentication attempt: the client constructor leaves Cancel false, and the
        /// parameterless one marks a user cancel.
        /// </summary>
        public class DropBoxSession
        {
            // Client won't be null if Cancel is False
            // Cancel True means user cancelled the operation

            public DropBoxSession(DropNetClient client)
            {
                this.Client = client;
            }

            public DropBoxSession()
            {
                this.Cancel = true;
            }

            public bool Cancel { get; private set; }

            public DropNetClient Client { get; private set; }
        }

        #endregion

        #region Members

        /// <summary>
        /// Readonly, so LoadBatchConnections clears and refills this same list and never replaces
        /// it.
        /// </summary>
        private readonly List<Connection> batchConnections = new List<Connection>();

        /// <summary>
        /// Last AccountInfo response; only its email is examined, to decide whether the login
        /// worked.
        /// </summary>
        private DropNet.Models.AccountInfo accountInfo;
        private string directory = string.Empty;
        /// <summary>
        /// List waiting to be uploaded again after a failed save; null means nothing is pending.
        /// </summary>
        private Connection[] buffer;
        /// <summary>
        /// Stays at DateTime.MinValue until the first successful upload, so the 15-second shortcut
        /// cannot trigger before then.
        /// </summary>
        private DateTime dropBoxLastSave;
        /// <summary>
        /// Cached authenticated client; setting it to null forces the next RefreshAccess to
        /// authenticate again.
        /// </summary>
        private DropNetClient dropNetclient;
        /// <summary>
        /// Exact XML text of the last successful upload, served during the 15-second window.
        /// </summary>
        private string lastSyncString;
        /// <summary>
        /// Fallback list returned on some download failures; it starts as an empty array.
        /// </summary>
        private Connection[] lastConnections = new Connection[0];

        #endregion
    }
}
