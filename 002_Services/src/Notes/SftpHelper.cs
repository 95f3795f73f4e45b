/*
 * Static helpers that open, reuse and use an SFTP client configured from a stored FTP connection.
 * ConnectSftp is the entry point. It returns an existing client that is still connected and
 * authenticated; otherwise it builds a new one, applies transfer type, speed limits, buffer
 * option, timeout and proxy, then runs TryConnect and TryAuthenticate in that order before
 * changing directory. TryAuthenticate tries the stored password, the session password and then a
 * loop through TryLogin, optionally with a private key, writing the last password into the
 * connection's SessionPassword. DownloadFileToStream and UploadFromStream move whole files between
 * memory and the server, logging failures instead of throwing.
 */
using System;
using System.Text;
using Rebex.Legacy;

namespace App.Connections {
    public class SftpHelper {
        /// <summary>
        /// Reads the whole remote file into memory and returns it as a new MemoryStream positioned
        /// at the start. Returns null for an empty path or when any step throws, including a null
        /// client.
        /// </summary>
        public static System.IO.MemoryStream DownloadFileToStream(string remotePath, Rebex.Net.Sftp sftp) {
            if (string.IsNullOrEmpty(remotePath)) {
                return null;
            }
            try {
                System.IO.Stream downloadStream = sftp.GetDownloadStream(remotePath);
                byte[] data = Daldevel.Utils.StreamUtils.ReadFully(downloadStream);
                // The download stream is closed only on success; on an exception control jumps
                // straight to the catch block.
                downloadStream.Close();
                return new System.IO.MemoryStream(data);
            } catch (System.Exception ex) {
                AppServices.ErrorLogger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Maps the stored proxy type onto the library's enum. A null connection, or any value not
        /// listed below, means no proxy.
        /// </summary>
        public static Rebex.Net.ProxyType GetProxyType(Daldevel.RemoteDesktopManager.Business.FtpConnection connection) {
            if (connection == null) {
                return Rebex.Net.ProxyType.None;
            }
            switch (connection.ProxyType) {
                default:
                    return Rebex.Net.ProxyType.None;

                case Daldevel.RemoteDesktopManager.FtpProxyType.Socks4:
                    return Rebex.Net.ProxyType.Socks4;

                case Daldevel.RemoteDesktopManager.FtpProxyType.Socks4a:
                    return Rebex.Net.ProxyType.Socks4a;

                case Daldevel.RemoteDesktopManager.FtpProxyType.Socks5:
                    return Rebex.Net.ProxyType.Socks5;

                case Daldevel.RemoteDesktopManager.FtpProxyType.HttpConnect:
                    return Rebex.Net.ProxyType.HttpConnect;
            }
        }

        public static Rebex.Net.Sftp ConnectSftp(Daldevel.RemoteDesktopManager.Business.FtpConnection connection, Rebex.Net.Sftp sftp) {
            // Shorthand that connects without a start directory and without event handlers.
            return ConnectSftp(connection, sftp, string.Empty, null, null, null, null);
        }

        public static Rebex.Net.Sftp ConnectSftp(Daldevel.RemoteDesktopManager.Business.FtpConnection connection, Rebex.Net.Sftp sftp, string remoteDirectory, Rebex.Net.SftpTransferProgressEventHandler transferProgressHandler, Rebex.Net.SftpStateChangedEventHandler stateChangedHandler, Rebex.Net.SftpBatchTransferProgressEventHandler batchTransferProgressHandler, Rebex.Net.SftpBatchTransferProblemDetectedEventHandler batchTransferProblemDetectedHandler) {
            // An existing client is reused only if it is not Disconnected, its socket still
            // reports connected and it is authenticated. Any other state falls through to building
            // a fresh client.
            if (sftp != null) {
                try {
                    if (sftp.State != Rebex.Net.SftpState.Disconnected) {
                        if (sftp.GetConnectionState().Connected) {
                            if (sftp.IsAuthenticated) {
                                return sftp;
                            }
                        }
                    }
                } catch (System.Exception) {
                    // A failing state check is logged as a lost connection, and a new client is
                    // created below instead.
                    AppServices.ErrorLogger.LogException(ErrorMessages.ConnectionLostAttemptingReestablishConnection);
                }
            }
            // Handlers are attached only to this new client; a reused client keeps whatever
            // handlers it already had.
            sftp = new Rebex.Net.Sftp();
            if (transferProgressHandler != null) {
                sftp.TransferProgress += transferProgressHandler;
            }
            if (stateChangedHandler != null) {
                sftp.StateChanged += stateChangedHandler;
            }
            if (batchTransferProgressHandler != null) {
                sftp.BatchTransferProgress += batchTransferProgressHandler;
            }
            if (batchTransferProblemDetectedHandler != null) {
                sftp.BatchTransferProblemDetected += batchTransferProblemDetectedHandler;
            }
            sftp.AuthenticationRequest += FtpClientHelper.OnAuthenticationRequest;
            sftp.TransferType = GetTransferType(connection);
            try {
                sftp.MaxDownloadSpeed = connection.MaxDownloadSpeed;
                sftp.MaxUploadSpeed = connection.MaxUploadSpeed;
                if (connection.UseLargeBuffers) {
                    sftp.Options |= Rebex.Net.SftpOptions.UseLargeBuffers;
                }
                // Timeout in milliseconds, i.e. 30 seconds.
                sftp.Timeout = 30000;
                // The proxy must be set before TryConnect, because the connection is opened
                // through it.
                ConfigureProxy(connection, sftp);
                if (!TryConnect(connection, sftp)) {
                    // A failed connect or login yields null. An exception elsewhere in this block,
                    // e.g. from ChangeDirectory, is logged and the client is still returned as it
                    // is.
                    return null;
                }
                if (!TryAuthenticate(connection, sftp)) {
                    return null;
                }
                if (!string.IsNullOrEmpty(remoteDirectory)) {
                    sftp.ChangeDirectory(remoteDirectory);
                }
                return sftp;
            } catch (System.Exception ex) {
                AppServices.ErrorLogger.LogException(ex);
                return sftp;
            }
        }

        /// <summary>
        /// A null connection, or a transfer type other than Ascii, gives Binary.
        /// </summary>
        public static Rebex.Net.SftpTransferType GetTransferType(Daldevel.RemoteDesktopManager.Business.FtpConnection connection) {
            if (connection == null) {
                return Rebex.Net.SftpTransferType.Binary;
            }
            switch (connection.TransferType) {
                case Daldevel.RemoteDesktopManager.FtpTransferType.Ascii: {
                    return Rebex.Net.SftpTransferType.Ascii;
                }

                case Daldevel.RemoteDesktopManager.FtpTransferType.Binary: {
                    return Rebex.Net.SftpTransferType.Binary;
                }
            }
            return Rebex.Net.SftpTransferType.Binary;
        }

        /// <summary>
        /// Returns true only when PutFile reports more than zero bytes sent, so an empty stream
        /// counts as a failed upload. Exceptions are logged and turned into false.
        /// </summary>
        public static bool UploadFromStream(System.IO.MemoryStream stream, string remotePath, Rebex.Net.Sftp sftp) {
            if (stream == null || string.IsNullOrEmpty(remotePath)) {
                return false;
            }
            try {
                long transferred = sftp.PutFile(stream, remotePath);
                return transferred > 0;
            } catch (System.Exception ex) {
                AppServices.ErrorLogger.LogException(ex);
                return false;
            }
        }

        public static bool TryConnect(Daldevel.RemoteDesktopManager.Business.FtpConnection connection, Rebex.Net.Sftp sftp) {
            try {
                // Connects asynchronously and polls until done. DelayWithEvents plus a 1 ms sleep
                // keeps the caller's message loop responsive while waiting.
                System.IAsyncResult asyncResult = sftp.BeginConnect(connection.Host, connection.Port, null, null, null);
                while (!asyncResult.IsCompleted) {
                    AppServices.Dialogs.DelayWithEvents(0);
                    System.Threading.Thread.Sleep(1);
                }
                // EndConnect rethrows any connection error, which lands in the catch block below.
                sftp.EndConnect(asyncResult);
                return true;
            } catch (System.Exception ex) {
                // SftpException failures are returned as false without logging; only other
                // exception types go to the error log.
                if (!(ex is Rebex.Net.SftpException)) {
                    AppServices.ErrorLogger.LogException(ex);
                }
                return false;
            }
        }

        public static bool TryAuthenticate(Daldevel.RemoteDesktopManager.Business.FtpConnection connection, Rebex.Net.Sftp sftp) {
            try {
                if (sftp.IsAuthenticated) {
                    return true;
                }
                // Anonymous connections get no login attempt and report failure unless the client
                // is already authenticated.
                if (connection.Anonymous) {
                    return false;
                }
                Rebex.Net.SshPrivateKey privateKey = null;
                // A key is loaded when a key file name or stored key data is present. If loading
                // fails, authentication stops with false rather than falling back to a password.
                if (!string.IsNullOrEmpty(connection.PrivateKeyFileName) || !string.IsNullOrEmpty(connection.SafePrivateKeyData)) {
                    privateKey = KeyLoader.LoadPrivateKey(connection.PrivateKeyFileName, connection.PrivateKeyData, connection.PrivateKeyPassPhrase);
                    if (privateKey == null) {
                        return false;
                    }
                }
                // A stored password is tried only when the connection does not always ask. If that
                // login throws, the method returns false without entering the loop below.
                if (!connection.AlwaysAskForPassword) {
                    if (!string.IsNullOrEmpty(connection.Password)) {
                        if (!TryLogin(connection.UserName, connection.Password, privateKey, sftp)) {
                            return false;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(connection.SessionPassword)) {
                    // The result is ignored here; the loop below checks IsAuthenticated instead.
                    TryLogin(connection.UserName, connection.SessionPassword, privateKey, sftp);
                }
                bool firstAttempt = true;
                // Loop exit rules: a null password from GetPassword ends it, and an empty password
                // ends it on any pass after the first. Trace with AlwaysAskForPassword set: pass 1
                // tries an empty password (key only if a key was loaded); if still not
                // authenticated, pass 2 gets an empty string again and returns false.
                while (!sftp.IsAuthenticated) {
                    // Overwrites the connection's SessionPassword on every pass, so the last
                    // password tried stays on the connection.
                    connection.SessionPassword = GetPassword(connection);
                    if (connection.SessionPassword == null) {
                        return false;
                    }
                    if (connection.SessionPassword == string.Empty && !firstAttempt) {
                        return false;
                    }
                    TryLogin(connection.UserName, connection.SessionPassword, privateKey, sftp);
                    firstAttempt = false;
                }
                return true;
            } catch (System.Exception ex) {
                if (!(ex is Rebex.Net.SftpException)) {
                    AppServices.ErrorLogger.LogException(ex);
                }
                return false;
            }
        }

        public static void ConfigureProxy(Daldevel.RemoteDesktopManager.Business.FtpConnection connection, Rebex.Net.Sftp sftp) {
            // Nothing is configured when UseProxy is off, leaving the client's default proxy
            // setting.
            if (connection.UseProxy) {
                if (connection.ProxyUserName.Length > 0) {
                    if (connection.ProxyPassword.Length == 0) {
                        // An empty proxy password is written back to the connection as null before
                        // the credential is built.
                        connection.ProxyPassword = null;
                    }
                    System.Net.NetworkCredential credential;
                    if (string.IsNullOrEmpty(connection.ProxyDomain)) {
                        credential = new System.Net.NetworkCredential(connection.ProxyUserName, connection.ProxyPassword);
                    } else {
                        credential = new System.Net.NetworkCredential(connection.ProxyUserName, connection.ProxyPassword, connection.ProxyDomain);
                    }
                    // Basic authentication unless the connection asks for NTLM.
                    Rebex.Net.ProxyAuthentication authentication = Rebex.Net.ProxyAuthentication.Basic;
                    if (connection.ProxyAuthentication == Daldevel.RemoteDesktopManager.ProxyAuthenticationType.Ntlm) {
                        authentication = Rebex.Net.ProxyAuthentication.Ntlm;
                    }
                    sftp.Proxy = new Rebex.Net.Proxy(GetProxyType(connection), authentication, connection.ProxyUrl, connection.ProxyPort, connection.ProxyBypassOnLocal, credential);
                } else {
                    // Without a proxy user name, the proxy is set up without credentials.
                    sftp.Proxy = new Rebex.Net.Proxy(GetProxyType(connection), connection.ProxyUrl, connection.ProxyPort);
                }
            }
        }

        /// <summary>
        /// Chooses the Login overload from the inputs: password only when there is no key, key only
        /// when the password is empty, otherwise both. Returns true whenever Login does not throw.
        /// </summary>
        static bool TryLogin(string userName, string password, Rebex.Net.SshPrivateKey privateKey, Rebex.Net.Sftp sftp) {
            try {
                if (privateKey == null) {
                    sftp.Login(userName, password);
                    return true;
                }
                if (string.IsNullOrEmpty(password)) {
                    sftp.Login(userName, null, privateKey);
                    return true;
                }
                sftp.Login(userName, password, privateKey);
                return true;
            } catch (System.Exception ex) {
                if (!(ex is Rebex.Net.SftpException)) {
                    AppServices.ErrorLogger.LogException(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Feeds the retry loop in TryAuthenticate. It returns an empty string for a null
        /// connection or when the connection always asks for a password; otherwise it returns the
        /// stored password, which may be null and then ends the loop.
        /// </summary>
        static string GetPassword(Daldevel.RemoteDesktopManager.Business.FtpConnection connection) {
            if (connection == null) {
                return string.Empty;
            }
            if (!connection.AlwaysAskForPassword) {
                return connection.Password;
            } else {
                return string.Empty;
            }
        }
    }
}
