/*
 * Keeps a data source's connection list as one XML file on an SFTP server. Each add or remove is a
 * full read-modify-write: LoadConnections downloads and parses the file, the list is edited in
 * memory, sorted and uploaded whole by SaveToFTP. A download goes GetContent, then SFTPDownload,
 * then DownloadFileToStream. The sftp session field is created or reused by SftpHelper.ConnectSftp
 * during download. SaveToFTP uploads over that same session without connecting, so a load must run
 * on the instance before any save.
 */
using App.Connections;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using Rebex.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	[XmlSerializerAssembly("Services.XmlSerializers")]
	public class SFTPConnectionDataSource : DataSourceBase
	{
		/// <summary>
		/// This is null until the first download connects. The session is then passed back to
		/// ConnectSftp and to uploads.
		/// </summary>
		private Sftp sftp;

		public override ImageResource DashboardImageLarge
		{
			get
			{
				return ImageLoader.LoadImage(ImageKeys.DashboardSFtpLarge);
			}
		}

		public override DataSourceCategory DataSourceCategory
		{
			get
			{
				return DataSourceCategory.File;
			}
		}

		public override Daldevel.RemoteDesktopManager.DataSourceType DataSourceType
		{
			get
			{
				return Daldevel.RemoteDesktopManager.DataSourceType.SFTP;
			}
		}

		public override DataSourceUsage DataSourceUsage
		{
			get
			{
				return DataSourceUsage.Custom;
			}
		}

		public string Filename { get; set; }

		public Daldevel.RemoteDesktopManager.Business.FtpConnection FtpConnection { get; set; }

		public override ImageResource ImageLarge
		{
			get
			{
				return ImageLoader.LoadImage(ImageKeys.DataSourceSFtpLarge);
			}
		}

		public override ImageResource ImageSmall
		{
			get
			{
				return ImageLoader.LoadImage(ImageKeys.DataSourceSFtpSmall);
			}
		}

		public override bool IsUpgradeRequired
		{
			get
			{
				return false;
			}
		}

		public override bool SupportMasterKey
		{
			get
			{
				return true;
			}
		}

		public override string TypeName
		{
			get
			{
				return "SFTP";
			}
		}

		[XmlIgnore]
		public override int DatabaseVersion
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public SFTPConnectionDataSource()
		{
			this.sftp = null;
			// Port 22 is the standard SSH port that SFTP runs on.
			this.FtpConnection = new Daldevel.RemoteDesktopManager.Business.FtpConnection()
			{
				Port = 22
			};
		}

		/// <summary>
		/// Only an SFTP target receives Filename and the connection settings. Other targets get
		/// just the base settings. The target gets the result of Clone, not this instance's
		/// reference.
		/// </summary>
		public override void CopySettingsTo(DataSource2 dataSource)
		{
			base.CopySettingsTo(dataSource);
			SFTPConnectionDataSource target = dataSource as SFTPConnectionDataSource;
			if (target != null)
			{
				target.Filename = this.Filename;
				target.FtpConnection = this.FtpConnection.Clone();
			}
		}

		/// <summary>
		/// A null or empty load is treated as an empty list. The file is rewritten even when
		/// nothing matched, and the method returns true unless an exception escapes.
		/// </summary>
		public override bool? RemoveConnection(Connection connection)
		{
			List<Connection> connections = new List<Connection>();
			Connection[] connectionArray = this.LoadConnections();
			if (!ArrayUtils.IsNullOrEmpty(connectionArray))
			{
				connections.AddRange(connectionArray);
			}
			DataSource2.RemoveConnectionFromList(connections, connection);
			this.SaveToFTP(base.SortConnections(connections.ToArray()));
			return true;
		}

		/// <summary>
		/// Makes up to three attempts. Non-empty content returns at once. Empty or null content
		/// waits 1.5 seconds and tries again, while a failed attempt moves straight to the next
		/// one. A missing remote file reads as empty, so it yields null after three waits. If any
		/// attempt threw, the last exception is rethrown even when later attempts only read empty
		/// content. For example, a throw followed by two empty reads rethrows the first error.
		/// </summary>
		public override Connection[] LoadConnections()
		{
			Exception exception = null;
			for (int i = 0; i < 3; i++)
			{
				try
				{
					string str = this.GetContent();
					if (!string.IsNullOrEmpty(str))
					{
						return base.OpenFromXmlContent(str);
					}
					AppServices.Dialogs.WaitTime(1500);
				}
				catch (Exception exception1)
				{
					exception = exception1;
				}
			}
			if (exception == null)
			{
				return null;
			}
			throw exception;
		}

		/// <summary>
		/// Removing a matching entry before adding makes this act as an add-or-replace. A null
		/// argument just re-sorts and rewrites the current list.
		/// </summary>
		public override bool? AddConnection(Connection controlConnection)
		{
			List<Connection> connections = new List<Connection>();
			Connection[] connectionArray = this.LoadConnections();
			if (!ArrayUtils.IsNullOrEmpty(connectionArray))
			{
				connections.AddRange(connectionArray);
			}
			if (controlConnection != null)
			{
				DataSource2.RemoveConnectionFromList(connections, controlConnection);
				connections.Add(controlConnection);
			}
			this.SaveToFTP(base.SortConnections(connections.ToArray()));
			return true;
		}

		/// <summary>
		/// The download runs inside a wait-progress dialog, and the callback writes its text into
		/// the captured local. Errors whose message contains "NOT FOUND", in any case, are
		/// swallowed and leave content null. Other errors, including the null-stream case, are
		/// logged and rethrown wrapped.
		/// </summary>
		private string GetContent()
		{
			string content = null;
			AppServices.Dialogs.ShowWaitProgress(string.Format("Security file is being downloaded from remote datasource {0}", base.Name), () => {
				try
				{
					using (Stream stream = this.SFTPDownload(this.Filename))
					{
						if (stream == null)
						{
							throw new Exception(string.Format("Cannot download SFTP file {0}.", this.Filename));
						}
						using (StreamReader streamReader = new StreamReader(stream))
						{
							content = streamReader.ReadToEnd();
						}
					}
				}
				catch (Exception exception)
				{
					if (!exception.Message.ToUpper().Contains("NOT FOUND"))
					{
						AppServices.ErrorLogger.LogError(exception);
						throw new Exception(string.Format("Cannot download SFTP file: {0}", exception.Message));
					}
				}
			}, null);
			return content;
		}

		/// <summary>
		/// An empty filename or a failed connection returns null, which GetContent turns into an
		/// error.
		/// </summary>
		private MemoryStream SFTPDownload(string fileDbRemote)
		{
			if (string.IsNullOrEmpty(fileDbRemote))
			{
				return null;
			}
			this.sftp = SftpHelper.ConnectSftp(this.FtpConnection, this.sftp);
			if (this.sftp == null)
			{
				return null;
			}
			return this.DownloadFileToStream(fileDbRemote);
		}

		/// <summary>
		/// A missing file returns an empty stream, not null. Other errors are shown to the user and
		/// return null. The whole file is copied into memory so the remote stream can be closed
		/// before parsing.
		/// </summary>
		private MemoryStream DownloadFileToStream(string fileDbRemote)
		{
			MemoryStream memoryStream;
			if (string.IsNullOrEmpty(fileDbRemote))
			{
				return null;
			}
			try
			{
				if (this.sftp.FileExists(fileDbRemote))
				{
					Stream downloadStream = this.sftp.GetDownloadStream(fileDbRemote);
					byte[] numArray = StreamUtils.ReadFully(downloadStream);
					downloadStream.Close();
					memoryStream = new MemoryStream(numArray);
				}
				else
				{
					memoryStream = new MemoryStream();
				}
			}
			catch (Exception exception)
			{
				AppServices.ErrorLogger.DisplayMessage(exception);
				memoryStream = null;
			}
			return memoryStream;
		}

		/// <summary>
		/// The XML is uploaded as UTF-8 through the session opened by the last download. Failures
		/// are logged, and the bare throw keeps the original stack trace.
		/// </summary>
		private void SaveToFTP(string content)
		{
			using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
			{
				try
				{
					SftpHelper.UploadFromStream(memoryStream, this.Filename, this.sftp);
				}
				catch (Exception exception)
				{
					AppServices.ErrorLogger.LogError(exception);
					throw;
				}
			}
		}
	}
}
