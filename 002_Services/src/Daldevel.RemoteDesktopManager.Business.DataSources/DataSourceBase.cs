using System;
using System.Collections.Generic;
using System.Security;
using System.Xml.Serialization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// Base class of the data sources that keep the whole entry list as one XML document (&lt;ArrayOfConnection&gt;):
	/// a local XML file, or a file on FTP, SFTP or Dropbox. The program's calls on a data source reach the members
	/// these classes override: loading reads the list (ReadConnections, then DownloadConnections), saving an entry
	/// adds it to the list (AddConnection), deleting an entry writes the list without it (RemoveConnection, then
	/// UpdateConnection, then ValidateConnection). In batch mode the list is kept in memory until FlushBatch.
	/// </summary>
	[Serializable]
	public abstract class DataSourceBase : DataSource2
	{
		#region Properties

		public virtual bool AllowCustomImageDefaultValue
		{
			get { return true; }
		}

		public virtual bool SupportBackup
		{
			get { return false; }
		}

		public virtual bool SupportMasterKey
		{
			get { return false; }
		}

		public override bool IsSingleFileStore
		{
			get { return true; }
		}

		/// <summary>
		/// The master key that locks the data source (not saved with the settings).
		/// </summary>
		[XmlIgnore]
		public SecureString MasterKey { get; set; }

		/// <summary>
		/// The string that unlocks the data source (not saved with the settings).
		/// </summary>
		[XmlIgnore]
		public SecureString UnlockString { get; set; }

		[XmlIgnore]
		public bool PromptForMasterKeyPassword { get; set; }

		/// <summary>
		/// True between LoadBatchConnections and FlushBatch: the list is edited in memory.
		/// </summary>
		[XmlIgnore]
		public bool BatchMode { get; private set; }

		/// <summary>
		/// The entries may not be changed.
		/// </summary>
		[XmlIgnore]
		public virtual bool IsReadOnly { get; set; }

		/// <summary>
		/// Writing the list does nothing (while the list is being replaced as a whole).
		/// </summary>
		[XmlIgnore]
		public bool DisableSave { get; set; }

		/// <summary>
		/// Id of the copy of the list that was read last.
		/// </summary>
		[XmlIgnore]
		public string LastSessionCacheID { get; set; }

		[XmlIgnore]
		public bool IsSynchronizing
		{
			get { return BatchMode; }
		}

		#endregion

		#region Entries

		public override Connection[] LoadConnections()
		{
			return ReadConnections();
		}

		public virtual Connection[] ReadConnections()
		{
			return DownloadConnections();
		}

		public virtual Connection[] DownloadConnections()
		{
			return new Connection[0];
		}

		public virtual IEnumerable<Connection> EnumerateConnections()
		{
			return LoadConnections();
		}

		/// <summary>
		/// Keeps an entry opened off line in the list (as SaveConnection).
		/// </summary>
		public virtual bool? CanOpenOffline(Connection connection)
		{
			return SaveConnection(connection);
		}

		public override bool DeleteConnection(Connection connection)
		{
			return RemoveConnection(connection) == true;
		}

		public override bool? RemoveConnection(Connection connection)
		{
			return UpdateConnection(connection);
		}

		public virtual bool UpdateConnection(Connection connection)
		{
			return ValidateConnection(connection);
		}

		/// <summary>
		/// Writes the list without the entry (the XML-file data source overrides it).
		/// </summary>
		public virtual bool ValidateConnection(Connection connection)
		{
			return false;
		}

		public virtual void LoadBatchConnections()
		{
			BatchMode = true;
		}

		public virtual void FlushBatch()
		{
			BatchMode = false;
		}

		#endregion

		#region File

		public virtual bool IsCacheStale()
		{
			return false;
		}

		public virtual bool CreateEmptyFile()
		{
			return true;
		}

		public virtual bool SaveAsCopy()
		{
			return false;
		}

		public virtual void SetDefaultFileName()
		{
		}

		public virtual DataSource2.FileOperationBase CreateCopyOperation()
		{
			return null;
		}

		public virtual void InitializeDefaults()
		{
		}

		public virtual void OnClosing()
		{
		}

		public virtual void ResetState()
		{
			BatchMode = false;
			IsLoaded = false;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// The entries as an XML document (&lt;ArrayOfConnection&gt;).
		/// </summary>
		protected string ConnectionsSerialize(Connection[] connections)
		{
			return Serializer.Serialize(connections ?? new Connection[0]);
		}

		/// <summary>
		/// The entries of an XML document (none for empty text); throws when the text is not such a document.
		/// </summary>
		protected Connection[] ConnectionsDeserialize(string xml)
		{
			if (string.IsNullOrEmpty(xml) || xml.Trim().Length == 0)
			{
				return new Connection[0];
			}

			return (Connection[])Serializer.Deserialize(xml, typeof(Connection[]), false, null) ?? new Connection[0];
		}

		protected string Json(Connection[] connections)
		{
			return ConnectionsSerialize(connections);
		}

		protected string SortConnections(Connection[] connections)
		{
			return ConnectionsSerialize(connections);
		}

		protected string SerializeToXml(Connection[] connections)
		{
			return ConnectionsSerialize(connections);
		}

		protected string GetRequestBuilderToSave(Connection[] connections)
		{
			return ConnectionsSerialize(connections);
		}

		protected Connection[] GetSqlConnections(string xml)
		{
			return ConnectionsDeserialize(xml);
		}

		protected Connection[] Import(string xml)
		{
			return ConnectionsDeserialize(xml);
		}

		protected Connection[] OpenFromXmlContent(string xml)
		{
			return ConnectionsDeserialize(xml);
		}

		protected Connection[] DeserializeConnections(string xml)
		{
			return ConnectionsDeserialize(xml);
		}

		#endregion
	}
}
