/*
 * Stores the whole connection list as one serialized document in the S3 object named by BucketName
 * and KeyName. Every add reads the object, merges the connection into the list in memory,
 * reserializes the full array and overwrites the object. One client, created lazily for US East 1
 * and checked with a bucket listing, is cached in a field and shared by reads and writes. Known S3
 * error codes become warning dialogs in CheckS3AmazonS3Exception, which can also create a missing
 * object by writing empty content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Daldevel.RemoteDesktopManager.Properties;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The secret key is persisted only in encrypted form through SafeSecretAccessKey;
    /// SecretAccessKey is XmlIgnore and converts on each get and set.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class S3ConnectionDataSource : DataSource2
    {
        public S3ConnectionDataSource() { }
        public string BucketName { get; set; }
        public string KeyName { get; set; }
        public string AccessKeyId { get; set; }

        /// <summary>
        /// Returns true only when validation found no SSL policy errors, so a name mismatch or a
        /// chain problem gives false.
        /// </summary>
        public static bool AcceptAnyCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Copies the S3 settings after the base settings; a target of another type gets only the
        /// base part. The secret goes through the property, so it is decrypted here and encrypted
        /// again on the target.
        /// </summary>
        public override void CopySettingsTo(DataSource2 dataSource)
        {
            base.CopySettingsTo(dataSource);

            var file = dataSource as S3ConnectionDataSource;
            if (file == null)
                return;

            file.KeyName = this.KeyName;
            file.BucketName = this.BucketName;
            file.SecretAccessKey = this.SecretAccessKey;
            file.AccessKeyId = this.AccessKeyId;
        }

        /// <summary>
        /// Loads the current list, inserts or updates the given connection in it and writes the
        /// whole array back. The result is the upload outcome, true or false, never null.
        /// </summary>
        public override bool? AddConnection(Connection connection)
        {
            var connections = new List<Connection>();
            var fileConnections = LoadConnections();
            if (!ArrayUtils.IsNullOrEmpty(fileConnections))
                connections.AddRange(fileConnections);

            bool insert = AddOrUpdateConnection(connections, connection);

            return PushRepositoryConnections(Serializer.Serialize(connections.ToArray()));
        }

        /// <summary>
        /// Yields an empty array rather than null when GetRepositoryData returns empty, which
        /// happens when there is no client or when an S3 error was handled.
        /// </summary>
        public override Connection[] LoadConnections()
        {
            var repositoryData = GetRepositoryData();
            if (string.IsNullOrEmpty(repositoryData))
                return new Connection[] { };

            return (Connection[])Serializer.Deserialize(repositoryData, typeof(Connection[]), false, null);
        }

        /// <summary>
        /// Follows the same read, merge and write sequence as AddConnection.
        /// </summary>
        public override bool? AppendConnection(Connection connection)
        {
            var connections = new List<Connection>();
            var fileConnections = LoadConnections();
            if (!ArrayUtils.IsNullOrEmpty(fileConnections))
                connections.AddRange(fileConnections);

            bool insert = AddOrUpdateConnection(connections, connection);

            return PushRepositoryConnections(Serializer.Serialize(connections.ToArray()));
        }

        /// <summary>
        /// Fills in a default object key and display name only when they are blank or whitespace,
        /// so values the user set are kept.
        /// </summary>
        public override void EnsureDefaults()
        {
            base.EnsureDefaults();

            if (string.IsNullOrWhiteSpace(KeyName))
            {
                KeyName = "RDMConnections.xml";
            }

            if (string.IsNullOrWhiteSpace(Name))
            {
                Name = "Amazon S3";
            }
        }

        /// <summary>
        /// Passphrase shared by the SecretAccessKey getter and setter; both must use the same value
        /// for stored secrets to round-trip.
        /// </summary>
        private static string GetGlobalKey()
        {
            return "UrodheRghareiarkdsguftydjh7894756jghrg";
        }

        /// <summary>
        /// Returns the cached client when one exists. Otherwise it builds one from the stored keys
        /// and calls ListBuckets to test them before returning it. Any failure returns null, with
        /// S3 errors shown through CheckS3AmazonS3Exception and other errors logged.
        /// </summary>
        private IAmazonS3 GetAmazonS3Client()
        {
            if (amazonS3Client != null)
                return amazonS3Client;

            try
            {
                AmazonS3Config config = new AmazonS3Config();
                // Every client created here targets US East 1.
                config.RegionEndpoint = RegionEndpoint.USEast1;

                amazonS3Client = AWSClientFactory.CreateAmazonS3Client(AccessKeyId, SecretAccessKey, config);
                var S3Object = amazonS3Client.ListBuckets();
                return amazonS3Client;
            }
            catch (AmazonS3Exception exception)
            {
                bool result = CheckS3AmazonS3Exception(exception, Resources.LocalizedMessages.S3Message_AmazonS3Client);
                return null;
            }
            catch (Exception exception)
            {
                ConnectionLogHelper.LogError(exception, true);
                return null;
            }
        }

        /// <summary>
        /// Cached client, set by GetAmazonS3Client and reassigned from it by GetRepositoryData and
        /// PushRepositoryConnections.
        /// </summary>
        IAmazonS3 amazonS3Client;

        /// <summary>
        /// Downloads the object as text. It returns empty when no client is available or when
        /// CheckS3AmazonS3Exception handled the error, and it rethrows an S3 error that was not
        /// handled.
        /// </summary>
        private string GetRepositoryData()
        {
            amazonS3Client = this.GetAmazonS3Client();
            if (amazonS3Client == null)
                return string.Empty;

            try
            {
                var request = new GetObjectRequest() { BucketName = BucketName, Key = KeyName };

                if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Debug_1))
                {
                    ConnectionLogHelper.WriteDebugLog(string.Format("Get '{0}' on bucket '{1}'", KeyName, BucketName), DebugLevel.Debug_1, false);
                }

                using (var response = amazonS3Client.GetObject(request))
                using (var stream = response.ResponseStream)
                {
                    // The response is copied into memory and rewound to position 0 before reading,
                    // because reading starts at the stream's current position.
                    var memStream = new MemoryStream();
                    StreamUtils.Copy(stream, memStream);

                    memStream.Position = 0;
                    StreamReader reader = new StreamReader(memStream);
                    string val = reader.ReadToEnd();
                    return val;
                }
            }
            catch (AmazonS3Exception exception)
            {
                if (!CheckS3AmazonS3Exception(exception, "Get Data Source File Error"))
                {
                    throw;
                }
            }

            return string.Empty;
        }

        public override string TypeName
        {
            get
            {
                return "Amazon S3";
            }
        }

        public override ImageResource ImageSmall
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceS3Small); }
        }

        public override ImageResource ImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceS3Large); }
        }

        public override ImageResource DashboardImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DashboardS3Large); }
        }

        public override DataSourceCategory DataSourceCategory
        {
            get { return DataSourceCategory.FILE; }
        }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.S3; }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get { return DataSourceUsage.Shared; }
        }

        public override DataSourceCategoryDetail DataSourceCategoryDetail
        {
            get { return DataSourceCategoryDetail.NONE; }
        }

        public override bool IsUpgradeRequired
        {
            get { return false; }
        }

        /// <summary>
        /// The version is fixed at 0 and assignments are ignored; together with IsUpgradeRequired
        /// being false, this means S3 sources never ask for a schema upgrade.
        /// </summary>
        [XmlIgnore]
        public override int DatabaseVersion
        {
            get { return 0; }
            set { }
        }

        [XmlIgnore]
        public string SecretAccessKey
        {
            get
            {
                // Empty maps to empty in both directions without calling the cipher, so a blank
                // secret is stored as an empty string rather than as encrypted text.
                if (string.IsNullOrEmpty(SafeSecretAccessKey))
                {
                    return string.Empty;
                }
                return SecurityContext.DecryptString(SafeSecretAccessKey, GetGlobalKey());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SafeSecretAccessKey = string.Empty;
                }
                else
                {
                    SafeSecretAccessKey = SecurityContext.EncryptString(value, GetGlobalKey());
                }
            }
        }

        /// <summary>
        /// The only persisted form of the secret; any value set here directly must be text produced
        /// by SecurityContext.EncryptString under the same passphrase.
        /// </summary>
        public string SafeSecretAccessKey { get; set; }

        /// <summary>
        /// Returns true for the codes it shows a dialog for: bad credentials, a missing bucket or a
        /// missing key. It returns false for a null exception, a blank code or any other code,
        /// which is logged. GetRepositoryData uses false to decide to rethrow.
        /// </summary>
        private bool CheckS3AmazonS3Exception(AmazonS3Exception ex, string message)
        {
            if (ex == null)
            {
                ConnectionLogHelper.LogException(Resources.LocalizedMessages.S3Message_AmazonS3ClientCrashed);
                return false;
            }

            if (string.IsNullOrEmpty(ex.ErrorCode))
                return false;

            if (ex.ErrorCode.Equals("InvalidAccessKeyId") || ex.ErrorCode.Equals("SignatureDoesNotMatch"))
            {
                AppServices.Dialogs.ShowWarningMessage(ErrorMessages.PleaseCheckTheProvidedAWSCredentials, false);
                return true;
            }
            if (ex.ErrorCode.Equals("NoSuchBucket"))
            {
                AppServices.Dialogs.ShowWarningMessage(ErrorMessages.S3BucketNotFound, false);
                return true;
            }
            if (ex.ErrorCode.Equals("NoSuchKey"))
            {
                // For a missing key the user may choose to create the object. It is written with
                // empty content, which LoadConnections then reads as an empty list. True is
                // returned whether or not the user agrees.
                if (AppServices.Dialogs.ShowQuestionMessage(ErrorMessages.S3FileNotFoundDoYouWantUsToCreateIt))
                {
                    PushRepositoryConnections(string.Empty);
                }
                return true;
            }

            ConnectionLogHelper.LogError(string.Format("{0} - {1} : {2}", ex.ErrorCode, message, ex.Message));

            return false;
        }

        /// <summary>
        /// Uploads the full content and replaces the object. It returns true only if PutObject
        /// completes; S3 errors go through CheckS3AmazonS3Exception and other errors are logged,
        /// and both give false.
        /// </summary>
        private bool PushRepositoryConnections(string newContent)
        {
            amazonS3Client = this.GetAmazonS3Client();

            try
            {
                PutObjectRequest request = new PutObjectRequest();
                request.AutoCloseStream = true;
                request.ContentBody = newContent;
                request.BucketName = BucketName;
                request.Key = KeyName;

                PutObjectResponse response = amazonS3Client.PutObject(request);
                return true;
            }
            catch (AmazonS3Exception exception)
            {
                bool result = CheckS3AmazonS3Exception(exception, Resources.LocalizedMessages.S3Message_NetworkProblem);
            }
            catch (Exception exception)
            {
                ConnectionLogHelper.LogError(exception, true);
            }
            return false;
        }
    }
}
