using System;
using System.Collections.Generic;
using System.Linq;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// One entry as read from a data source or a cache: its stored value (encrypted by the security provider),
	/// the serialized entry once decrypted (Data), and the entry once deserialized (Connection).
	/// </summary>
	public class CacheRecord : IDisposable
	{
		public Guid ConnectionID { get; set; }

		/// <summary>
		/// The value as stored by the data source (encrypted by the active security provider).
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// The serialized entry (XML).
		/// </summary>
		public string Data { get; set; }

		/// <summary>
		/// What the data source read the record from (kept for the caller).
		/// </summary>
		public object Object { get; set; }

		public Guid? SecurityGroup { get; set; }

		public int AttachmentCount { get; set; }

		public int AttachmentPrivateCount { get; set; }

		public int TodoOpenCount { get; set; }

		/// <summary>
		/// The entry, once deserialized.
		/// </summary>
		public Connection Connection { get; private set; }

		#region Single record

		/// <summary>
		/// Decrypts the stored value into Data (again when force is true).
		/// </summary>
		public void LoadData(DataSource2 dataSource, bool force)
		{
			if (!force && !string.IsNullOrEmpty(Data))
			{
				return;
			}

			if (string.IsNullOrEmpty(Value))
			{
				return;
			}

			try
			{
				Data = SecurityProviders.ActiveProvider.Decrypt(dataSource, ConnectionID, Value);
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				Data = null;
			}
		}

		public void ComputeCache(DataSource2 dataSource, bool force)
		{
			LoadData(dataSource, force);
		}

		/// <summary>
		/// Deserializes Data into Connection (again when force is true); Connection stays null when Data is not an entry.
		/// </summary>
		public void Deserialize(bool force)
		{
			if (!force && Connection != null)
			{
				return;
			}

			if (string.IsNullOrEmpty(Data))
			{
				Connection = null;
				return;
			}

			try
			{
				Connection = Serializer.Deserialize<Connection>(Data, false);
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				Connection = null;
			}

			if (Connection == null)
			{
				return;
			}

			if (ConnectionID != Guid.Empty)
			{
				Connection.ID = ConnectionID;
			}

			if (SecurityGroup.HasValue)
			{
				Connection.SecurityGroup = SecurityGroup.Value;
			}
		}

		public void Load(bool force)
		{
			Deserialize(force);
		}

		public void Dispose()
		{
			Value = null;
			Data = null;
			Object = null;
			Connection = null;
		}

		#endregion

		#region Lists

		/// <summary>
		/// Decrypts every record.
		/// </summary>
		public static void FillCache(DataSource2 dataSource, List<CacheRecord> records)
		{
			if (records == null)
			{
				return;
			}

			records.ForEach(r => r.LoadData(dataSource, false));
		}

		/// <summary>
		/// Decrypts and deserializes every record; returns the entries that could be read.
		/// </summary>
		public static Connection[] DeserializeAll(DataSource2 dataSource, List<CacheRecord> records)
		{
			if (records == null)
			{
				return new Connection[0];
			}

			FillCache(dataSource, records);
			records.ForEach(r => r.Deserialize(false));
			return records.Where(r => r.Connection != null).Select(r => r.Connection).ToArray();
		}

		/// <summary>
		/// Deserializes records whose Data is already clear (offline cache); unreadable records are left out.
		/// </summary>
		public static List<Connection> Convert(List<CacheRecord> records)
		{
			List<Connection> result = new List<Connection>();
			if (records == null)
			{
				return result;
			}

			foreach (CacheRecord record in records)
			{
				record.Deserialize(false);
				if (record.Connection != null)
				{
					result.Add(record.Connection);
				}
			}

			return result;
		}

		#endregion
	}
}
