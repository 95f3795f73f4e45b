/*
 * Keeps a data source's connections in one XML file, and every save rewrites the whole file.
 * ReadConnections deserializes the full file through ParseFileConnections and records the file's
 * size and last write time, which IsCacheStale compares later. Each save first gathers the current
 * list, either from BatchConnections in batch mode or from a fresh read, and then hands the whole
 * list to WriteConnections, which does nothing while BatchMode is set. When AutoRefresh is on, a
 * FileSystemWatcher is armed on the first read. The nested copy operation moves the file next to
 * the settings file and points FileName at the copy.
 */
using System;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using System.Collections.Generic;
using Daldevel.Utils;
using System.IO;
using Daldevel.RemoteDesktopManager;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	[XmlSerializerAssemblyAttribute("Services.XmlSerializers")]
	public class XmlConnectionDataSource : DataSourceBase
	{
		/// <summary>
		/// Set only by ParseFileConnections; together with cacheFileSize it records the file as
		/// last read.
		/// </summary>
		private DateTime cacheFileLastWriteTime = new DateTime();
		/// <summary>
		/// Zero means no read has been recorded yet, so IsCacheStale reports stale. A file that
		/// really is zero bytes therefore always counts as stale.
		/// </summary>
		private long cacheFileSize = 0;

		private readonly FileSystemWatcher fileSystemWatcher = new FileSystemWatcher();
		private string fullFileName = null;
		[NonSerialized]
		private string fullFileNameSource = null;
		private List<Connection> batchConnections = new List<Connection>();

		public XmlConnectionDataSource()
		{
			this.OfflineMode = OfflineMode.None;
		}

		#region Properties

		public override bool AllowCustomImageDefaultValue
		{
			get
			{
				return false;
			}
		}

		public override bool AllowLock
		{
			get
			{
				// Locking is allowed when at least one of MasterKey and UnlockString is non-empty.
				return !(StringUtils.IsNullOrEmpty(this.MasterKey) && StringUtils.IsNullOrEmpty(this.UnlockString));
			}
		}

		public bool AutoRefresh { get; set; }

		public override ImageResource DashboardImageLarge
		{
			get
			{
				return ImageLoader.LoadImage(ImageKeys.DashboardXmlLarge);
			}
		}

		public override DataSourceType DataSourceType
		{
			get
			{
				return DataSourceType.Xml;
			}
		}

		public override DataSourceUsage DataSourceUsage
		{
			get
			{
				return DataSourceUsage.OnlyConnect;
			}
		}

		public string FileName { get; set; }

		public string FullFileName
		{
			get
			{
				// The path is resolved again when nothing is cached yet or when FileName has
				// changed since the last resolution, so assigning FileName takes effect on the
				// next access.
				if (string.IsNullOrEmpty(fullFileName) || fullFileNameSource != FileName)
				{
					fullFileName = AppPaths.GetFullPathSafe(FileName);
					fullFileNameSource = FileName;
				}

				return fullFileName;
			}
		}

		public override ImageResource ImageLarge
		{
			get
			{
				return ImageLoader.LoadImage(ImageKeys.DataSourceXMLLarge);
			}
		}

		public override ImageResource ImageSmall
		{
			get
			{
				return ImageLoader.LoadImage(ImageKeys.DataSourceXMLSmall);
			}
		}

		public override bool IsUpgradeRequired
		{
			get { return false; }
		}

		[XmlIgnore]
		public override Int32 DatabaseVersion
		{
			get
			{
				return 0;
			}
			// The assigned value is discarded; the getter always reports 0.
			set { }
		}

		public override bool SupportBackup
		{
			get
			{
				return true;
			}
		}

		public override bool SupportMasterKey
		{
			get
			{
				return true;
			}
		}

		public override bool SupportOfflineMode
		{
			get
			{
				return false;
			}
		}

		public override string TypeName
		{
			get
			{
				return StringTable.ReadString(29159);
			}
		}

		protected List<Connection> BatchConnections
		{
			get
			{
				return this.batchConnections;
			}
			set
			{
				this.batchConnections = value;
			}
		}
		#endregion

		public override void ResetState()
		{
			base.ResetState();
			this.OfflineMode = OfflineMode.None;
		}

		public override void CopySettingsTo(DataSource2 cloneDataSource)
		{
			base.CopySettingsTo(cloneDataSource);

			XmlConnectionDataSource xmlConnectionDataSource = cloneDataSource as XmlConnectionDataSource;
			// Only another XML data source receives the file name and AutoRefresh flag; other
			// types get just the base settings.
			if (xmlConnectionDataSource == null)
			{
				return;
			}

			xmlConnectionDataSource.FileName = this.FileName;
			xmlConnectionDataSource.AutoRefresh = this.AutoRefresh;
		}

		public override void LoadBatchConnections()
		{
			// Outside batch mode the in-memory list is replaced with the file's current contents
			// before the base logic runs.
			if (!BatchMode)
			{
				var connections = ReadConnections();
				this.BatchConnections.Clear();
				this.BatchConnections.AddRange(connections);
			}

			base.LoadBatchConnections();
		}

		/// <summary>
		/// Saves the specified connection.
		/// </summary>
		public override bool ValidateConnection(Connection c)
		{
			// The list is taken from BatchConnections in batch mode or read fresh from the file,
			// then written back unchanged; the result is WriteConnections' result.
			List<Connection> connections;
			if (BatchMode)
			{
				connections = BatchConnections;
			}
			else
			{
				connections = new List<Connection>();
				Connection[] conns = ReadConnections();
				if (!ArrayUtils.IsNullOrEmpty(conns))
				{
					connections.AddRange(conns);
				}
			}
			bool exist = DataSource2.ContainsConnection(connections, c);
			return WriteConnections(connections);
		}

		public override void FlushBatch()
		{
			base.FlushBatch();
			// Writes the batch list only when BatchMode is off after the base call;
			// WriteConnections would ignore it in batch mode anyway.
			if (!BatchMode)
				WriteConnections(BatchConnections);
		}

		public override Connection[] ReadConnections()
		{
			using (Profiler.BeginProfile(StringTable.ReadString(29166), true, ProfilerLevel.Verbose))
			{
				if (!File.Exists(FullFileName))
				{
					// A missing file reads as an empty set rather than an error.
					return new Connection[0];
				}

				// Make sure we can listen to the file being watched
				EnableWatcher(FullFileName);
				return ParseFileConnections();
			}
		}

		public override DataSource2.FileOperationBase CreateCopyOperation()
		{
			return new XmlFileCopyOperation(this);
		}

		public override bool IsCacheStale()
		{
			if (!File.Exists(FullFileName))
			{
				return true;
			}

			// No read has been recorded since construction.
			if (cacheFileSize == 0)
			{
				return true;
			}

			long fileSize = FileUtils.GetFileSize(FullFileName);
			DateTime lastWrite = File.GetLastWriteTime(FullFileName);
			return (fileSize != cacheFileSize ||
					lastWrite != cacheFileLastWriteTime);
		}

		public override bool CreateEmptyFile()
		{
			bool success = base.CreateEmptyFile();
			// The base result is not consulted: an existing file counts as success and is left
			// untouched.
			if (File.Exists(FullFileName))
			{
				//No point of creating the database since the file already exists.
				return true;
			}

			if (ScriptHost.IsPowerShell)
			{
				this.PromptForMasterKeyPassword = false;
				// A new file is written with an empty master key and no password prompt, and true
				// is returned whatever the write returns.
				this.MasterKey = StringUtils.EmptySecureString;
				WriteConnections(new List<Connection>());
				return true;
			}

			this.PromptForMasterKeyPassword = false;
			this.MasterKey = StringUtils.EmptySecureString;
			WriteConnections(new List<Connection>());

			return true;
		}

		public override bool SaveAsCopy()
		{
			var fullFileName = System.IO.Path.GetFullPath(Environment.ExpandEnvironmentVariables(this.FileName));
			// The destination is the base folder plus the source file's name. File.Copy without
			// overwrite throws if that file already exists, which is logged and returns false.
			var destination = System.IO.Path.GetFullPath(Environment.ExpandEnvironmentVariables(FileUtils.Combine(AppPaths.BaseFolder, System.IO.Path.GetFileName(fullFileName))));
			if (DataSource2.IsCopyRequired(fullFileName, destination))
			{
				try
				{
					File.Copy(fullFileName, destination);
					// Only a successful copy repoints this source to the new file.
					FileName = destination;
					return true;
				}
				catch (Exception e)
				{
					ConnectionLogHelper.LogError(e, true);
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Saves multiple connections.
		/// </summary>
		public override bool SaveConnections(Connection[] list)
		{
			List<Connection> connections = new List<Connection>(list);
			return WriteConnections(connections);
		}

		/// <summary>
		/// Attempt to save a single connection. Return true when it already existed, false when it was added, null on error and an exception will be thrown on fatal errors
		/// </summary>
		public override bool? SaveConnection(Connection c)
		{
			using (Profiler.BeginProfile(StringTable.ReadString(29203), true, ProfilerLevel.Verbose))
			{
				try
				{
					return SaveConnectionInternal(c);
				}
				catch (IOException)
				{
					// On an IO failure the user may retry once. A second failure propagates, and
					// declining rethrows the original exception.
					if (AppServices.Dialogs.ShowYesNo(ErrorMessages.UnableToSaveLockedByAnotherProcess, false))
					{
						return SaveConnectionInternal(c);
					}
					else
					{
						throw;
					}
				}
			}
		}

		public override void SetDefaultFileName()
		{
			base.SetDefaultFileName();
			FileName = Path.Combine(AppPaths.DefaultRoot, StringTable.ReadString(29240));
		}

		#region Private Methods

		/// <summary>
		/// Open a XML file
		/// </summary>
		protected virtual Connection[] ParseFileConnections()
		{
			string event2Xml = FileUtils.ReadAllText(FullFileName);
			var connections = ConnectionsDeserialize(event2Xml);

			// Size and time are taken after the parse, so the next IsCacheStale compares against
			// the state just read.
			cacheFileSize = FileUtils.GetFileSize(FullFileName);
			cacheFileLastWriteTime = File.GetLastWriteTime(FullFileName);

			return connections;
		}

		/// <summary>
		/// Save a XML file
		/// </summary>
		protected virtual bool WriteConnections(List<Connection> lc)
		{
			// In batch mode nothing reaches disk and true is reported, so callers see batch saves
			// as successful.
			if (BatchMode) { return true; }

			string fileString=null;

			string direcotry = Path.GetDirectoryName(FullFileName);
			if (!string.IsNullOrEmpty(direcotry))
			{
				if (!Directory.Exists(direcotry))
				{
					// A missing target directory is reported to the user and is not created.
					AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveTheFileDirectoryDoesNotExistCrLfCrLf + direcotry, false);
					return false;
				}
			}

			fileString = ConnectionsSerialize(lc.ToArray());
			// An empty serialization result returns false and leaves the existing file untouched.
			if (string.IsNullOrEmpty(fileString))
			{
				return false;
			}

			File.WriteAllText(FullFileName, fileString);
			return true;
		}

		private bool? SaveConnectionInternal(Connection c)
		{
			List<Connection> connections;
			if (BatchMode)
			{
				connections = BatchConnections;
			}
			else
			{
				connections = new List<Connection>();
				Connection[] conns = ReadConnections();
				if (!ArrayUtils.IsNullOrEmpty(conns))
				{
					connections.AddRange(conns);
				}
			}

			// The existence check runs before c is appended. c is appended whether or not a
			// matching connection exists, and the flag only chooses the return value: saved and
			// new gives false, saved and existing gives true, and a failed write gives null.
			bool exist = DataSource2.ContainsConnection(connections, c);
			if (c != null)
			{
				connections.Add(c);
			}

			bool saved = WriteConnections(connections);
			if (!exist && saved)
			{
				return false;
			}

			if (exist && saved)
			{
				return true;
			}

			return null;
		}

		private void Fsw_Changed(object sender, FileSystemEventArgs e)
		{
			// Watching stops once this instance is no longer the current data source; changes
			// while it is current leave the watcher running.
			if ((object)ConnectionHelper.CurrentDataSource != this)
			{
				fileSystemWatcher.EnableRaisingEvents = false;
			}
		}

		private void EnableWatcher(string fileName)
		{
			// Arms the watcher at most once, and only when AutoRefresh is set.
			if (!AutoRefresh || fileSystemWatcher.EnableRaisingEvents)
			{
				return;
			}

			fileSystemWatcher.Filter = Path.GetFileName(fileName);
			fileSystemWatcher.Path = Path.GetDirectoryName(fileName);
			fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
			// Unsubscribing first keeps repeated arming from attaching the handler twice.
			fileSystemWatcher.Changed -= Fsw_Changed;
			fileSystemWatcher.Changed += Fsw_Changed;
			if (fileSystemWatcher.Path != null)
			{
				// Events are raised only if the file's directory exists.
				fileSystemWatcher.EnableRaisingEvents = Directory.Exists(fileSystemWatcher.Path);
			}
		}
		#endregion

		public class XmlFileCopyOperation : DataSource2.FileOperationBase
		{
			public XmlFileCopyOperation(DataSource2 dataSource)
				: base(dataSource)
			{
				XmlConnectionDataSource xmlDataSource = Datasource as XmlConnectionDataSource;
				if (xmlDataSource == null)
				{
					return;
				}

				// The copy target is the settings file's folder plus the data file's name. If
				// either part is empty, or the data source is not XML, Source and Destination stay
				// unset and ExecuteCopy does nothing.
				var dataPath = Path.GetDirectoryName(AppPaths.SettingsFilePath);
				var fileName = Path.GetFileName(xmlDataSource.FileName);

				if (string.IsNullOrEmpty(dataPath) || string.IsNullOrEmpty(fileName))
				{
					return;
				}

				Destination = Path.Combine(dataPath, fileName);
				Source = xmlDataSource.FileName;
			}

			public override void ExecuteCopy()
			{
				base.ExecuteCopy();

				if (Datasource == null || string.IsNullOrEmpty(Source) || string.IsNullOrEmpty(Destination))
				{
					return;
				}

				//nothing to do
				if (Source == Destination)
				{
					return;
				}

				bool isOverwrite = false;
				bool fileExists = FileExists;
				if (fileExists)
				{
					string question = string.Format(ErrorMessages.TheFileXAlreadyExistsInTheDestinationFolderWhatWillYouDoWithIt, Path.GetFileName(Source));
					var result = AppServices.Dialogs.ShowQuestionMultiple(null, question, ErrorMessages.OverwriteTheFile, ErrorMessages.SkipTheFile, null, null);

					// Only OK overwrites; any other answer skips the copy and keeps the current
					// FileName.
					if (result == DialogResult.OK)
						isOverwrite = true;
				}

				if (!fileExists || isOverwrite)
				{
					// The overwrite flag is true only when the user agreed, so File.Copy on a
					// fresh destination never replaces anything.
					System.IO.File.Copy(Source, Destination, isOverwrite);

					XmlConnectionDataSource xmlDataSource = Datasource as XmlConnectionDataSource;
					if (xmlDataSource == null)
					{
						return;
					}

					xmlDataSource.FileName = Destination;
				}
			}
		}
	}
}
