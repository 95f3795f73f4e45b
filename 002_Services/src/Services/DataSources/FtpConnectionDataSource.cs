/*
 * Keeps a list of connections as one serialized file on an FTP server. Each change (add, save,
 * remove) reads the whole file through LoadConnections, edits the list in memory, serializes it
 * with Json and uploads it back with UploadData. A read goes from LoadConnections to DownloadData,
 * which runs under a wait dialog, then to OpenStream and DownloadStream. OpenStream copies Path,
 * UserName and Password into FtpConnection and obtains the shared ftp client. That client is
 * stored in a field during the load and reused by the upload, so each change method loads before
 * it uploads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using RemoteDesktopManager;
using Rebex.Net;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class FtpConnectionDataSource : DataSourceBase
    {
        /// <summary>
        /// FTP client shared between downloads and uploads; null until OpenStream obtains one, and
        /// handed back to the helper on each load so it can be reused or replaced.
        /// </summary>
        private Ftp ftp;
        
        public FtpConnectionDataSource()
        {
	        ftp = null;
            FtpConnection = new FtpConnection();
        }

        /// <summary>
        /// Fixed at 0 and not serialized; the empty setter discards any assigned value.
        /// </summary>
        [XmlIgnore]
        public override int DatabaseVersion
        {
            set { }
            get { return 0; }
        }

        public override ImageResource DashboardImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DashboardFtpLarge); }
        }

        public override DataSourceCategory DataSourceCategory
        {
            get { return DataSourceCategory.Connection; }
        }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.FtpList; }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get { return DataSourceUsage.Manual; }
        }

        public string Filename { get; set; }

        public FtpConnection FtpConnection { get; set; }

        public override ImageResource ImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceFtpLarge); }
        }

        public override ImageResource ImageSmall
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceFtpSmall); }
        }

        public override Boolean IsUpgradeRequired
        {
            get { return false; }
        }

        /// <summary>
        /// Not serialized itself; reads and writes go through SafePassword, which holds the
        /// encrypted form. A null or empty value is stored as empty instead of being encrypted, and
        /// an empty SafePassword reads back as empty.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get { return (String.IsNullOrEmpty(SafePassword)) ? String.Empty : SecurityContext.DecryptString(SafePassword, GenerateSalt()); }
            set { SafePassword = (String.IsNullOrEmpty(value)) ? String.Empty : SecurityContext.EncryptString(value, GenerateSalt()); }
        }

        public string Path { get; set; }

        /// <summary>
        /// Persisted encrypted password; ClearCredentials empties it, after which Password returns
        /// an empty string.
        /// </summary>
        public string SafePassword { get; set; }

        public override bool SupportMasterKey
        {
            get { return true; }
        }

        public override string TypeName
        {
            get { return Localization.CoreStrings.Connection; }
        }

        public string UserName { get; set; }

        /// <summary>
        /// Copies base state, then the FTP fields only when the target is also an
        /// FtpConnectionDataSource. The password is decrypted and re-encrypted with the same salt,
        /// and FtpConnection is cloned so the two sources do not share one instance.
        /// </summary>
        public override void CopyTo(DataSource2 dataSource)
        {
            base.CopyTo(dataSource);

            var ftpDS = dataSource as FtpConnectionDataSource;

            if (ftpDS == null)
            {
                return;
            }

            ftpDS.Filename = Filename;
            ftpDS.Path = Path;
            ftpDS.UserName = UserName;
            ftpDS.Password = Password;
            ftpDS.FtpConnection = FtpConnection.Clone();
        }

        /// <summary>
        /// Rebuilds the full list from the server, appends the connection and uploads the whole
        /// list. A null or empty load starts from an empty list. Returns true once the upload
        /// returns; load and upload exceptions propagate to the caller.
        /// </summary>
        public override bool? AddConnection(Connection connection)
        {
            var dsConnections = new List<Connection>();

            var connections = LoadConnections();
            if (!ArrayUtils.IsNullOrEmpty(connections))
            {
                dsConnections.AddRange(connections);
            }

            var index = DataSource2.FindConnectionIndex(dsConnections, connection);
            dsConnections.Add(connection);

            var data = Json(dsConnections.ToArray());

            UploadData(data);

            return true;
        }

        /// <summary>
        /// Same read-edit-upload cycle as AddConnection, with RemoveConnectionFromList editing the
        /// list before the upload.
        /// </summary>
        public override bool? RemoveConnection(Connection connection)
        {
            var dsConnections = new List<Connection>();

            var connections = LoadConnections();
            if (!ArrayUtils.IsNullOrEmpty(connections))
            {
                dsConnections.AddRange(connections);
            }

            DataSource2.RemoveConnectionFromList(dsConnections, connection);

            UploadData(Json(dsConnections.ToArray()));
            return true;
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();

            SafePassword = String.Empty;
        }

        /// <summary>
        /// Makes up to three download attempts. Non-empty content is parsed by Import and returned
        /// at once. Empty content waits 1500 ms before the next attempt, while an exception is
        /// stored and the next attempt follows without waiting. Example: exception, then empty,
        /// then empty leads to the first exception being thrown, because exGlobal is never reset.
        /// Only three empty reads with no exception return null.
        /// </summary>
        public override Connection[] LoadConnections()
        {
            Exception exGlobal = null;
            for (int n = 0; n < 3; n++) //try multiple times
            {
                try
                {
                    var str = DownloadData();

                    if (!String.IsNullOrEmpty(str))
                    {
                        return Import(str);
                    }

                    AppServices.Dialogs.Sleep(1500);
                }
                catch (Exception ex)
                {
                    exGlobal = ex;
                }
            }

            if (exGlobal != null)
                throw exGlobal;

            return null;
        }

        /// <summary>
        /// Same cycle as AddConnection; a null connection re-uploads the loaded list unchanged.
        /// </summary>
        public override Boolean? SaveConnection(Connection connection)
        {
            //Create a list with the current connections
            var dsConnections = new List<Connection>();

            var connections = LoadConnections();
            if (!ArrayUtils.IsNullOrEmpty(connections))
            {
                dsConnections.AddRange(connections);
            }

            //modify/add the entry if exists
            if (connection != null)
            {
                //Will delete existing if exists
                var index = DataSource2.FindConnectionIndex(dsConnections, connection);

                dsConnections.Add(connection);
            }

            var data = Json(dsConnections.ToArray());

            UploadData(data);
            return true;
        }

        /// <summary>
        /// Encryption and decryption of the password both use this value, so it must stay identical
        /// for stored passwords to remain readable.
        /// </summary>
        private static string GenerateSalt()
        {
            return "/*-b*jbH2o@OK-rL7nEI72kz?hV1g*JN2rQ94b4X55Wyr9cenIx8R/ty8Zih36kVBi7yC86?eBEnuTwoPvTjW8X2b3BVFtKUi1psr";
        }

        /// <summary>
        /// Runs the download inside ShowWaitProgress, with Name in the message; content and
        /// fileName are set inside the lambda. A null stream is turned into an exception. A missing
        /// remote file yields an empty stream, so content becomes "" and LoadConnections treats it
        /// as an empty read.
        /// </summary>
        private string DownloadData()
        {
            string content = null;
            string fileName = "";

            AppServices.Dialogs.ShowWaitProgress(String.Format(Localization.ControlStrings.Loading_Data_dot_dot_dot, Name), () =>
            {
                try
                {
                    fileName = Filename;
                    using (var stream = OpenStream(fileName))
                    {
                        if (stream == null )
                        {
                            throw new Exception(string.Format(Localization.GeneralStrings.LoadingDataFailureGlobalMessage, fileName));
                        }

                        using (var sr = new StreamReader(stream))
                        {
                            content = sr.ReadToEnd();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The uppercasing makes the match case-insensitive. Matching exceptions are
                    // rethrown unchanged; all others are logged and rethrown wrapped in the
                    // LoadingDataFailure message.
                    if (!ex.Message.ToUpper().Contains(@"WEBEXCEPTION"))
                    {
                        AppServices.ErrorLogger.AddExceptionLog(ex);
                        throw new Exception( String.Format(Localization.GeneralStrings.LoadingDataFailure, ex.Message) );
                    }
                    throw;
                }
            }, null);

            return content;
        }

        /// <summary>
        /// Returns null for an empty name or after any error, which is logged through
        /// ConnectionLogHelper. A missing file gives an empty MemoryStream rather than null.
        /// </summary>
        private MemoryStream DownloadStream(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return null;
            }

            try
            {
                 if (ftp.FileExists(fileName))
                {

                    // The whole file is copied into memory, so the FTP stream can be closed before
                    // the result is returned.
                    using (Stream fileStream = ftp.GetDownloadStream(fileName))
                    {
                        byte[] bytes = StreamUtils.ReadFully(fileStream);
                        fileStream.Close();
                        return new MemoryStream(bytes);
                    }
                }
                else
                {
                    return new MemoryStream();
                }
            }
            catch (Exception exception)
            {
                ConnectionLogHelper.LogError(exception, true);
            }

            return null;
        }

        /// <summary>
        /// Returns null for an empty file name or when no client is obtained; DownloadData turns
        /// either case into an exception. The credentials are copied into FtpConnection on every
        /// call, so changes to Path, UserName or Password apply at the next load.
        /// </summary>
        private MemoryStream OpenStream(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return null;
            }

            this.FtpConnection.Host = Path;
            this.FtpConnection.UserName = UserName;
            this.FtpConnection.Password = Password;

	        // The current client is passed in and the result replaces the field, so later uploads
	        // use whichever client this load produced.
	        ftp = FtpClientHelper.GetFtpConnectionFormUacIfNecessary(this.FtpConnection, ftp);
            if (ftp == null) return null;

            return DownloadStream(fileName);
        }

        /// <summary>
        /// Encodes the serialized list as UTF-8 and uploads it to Filename through the client from
        /// the latest load. Exceptions are logged and rethrown, so callers return true only when
        /// the helper call completes.
        /// </summary>
        private void UploadData(string data)
        {
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(data);
            using (var upstream = new MemoryStream(byteArray))
            {
                try
                {
                    bool ok = FtpClientHelper.UploadFTPfileWithFTPhelper( upstream, Filename, ftp);

                }
                catch (Exception ex)
                {
                    AppServices.ErrorLogger.AddExceptionLog(ex);
                    throw;
                }
            }

        }
    }
}
