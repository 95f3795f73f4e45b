using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The documents stored as private attachments of the entries of the current data source, and their
	/// copies in the program's temporary folder.
	/// </summary>
	public static class TempFileStore
	{
		/// <summary>
		/// The private attachment of the entry with this sub-type (empty: the entry's document); null when none.
		/// </summary>
		public static AttachmentItem FindAttachment(string connectionId, string subType)
		{
			DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
			Connection connection = ConnectionHelper.FindConnectionById(connectionId);
			if (dataSource == null || connection == null)
			{
				return null;
			}

			ItemList<AttachmentItem> attachments = dataSource.Attachment.GetAttachments(connection);
			if (attachments == null)
			{
				return null;
			}

			subType = subType ?? string.Empty;
			return attachments.FirstOrDefault(a => a != null && a.IsPrivate && string.Equals(a.PrivateSubType ?? string.Empty, subType, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The content of the attachment; null when there is none.
		/// </summary>
		public static byte[] ReadData(string connectionId, string subType)
		{
			AttachmentItem attachment = FindAttachment(connectionId, subType);
			if (attachment == null)
			{
				return null;
			}

			return ConnectionHelper.CurrentDataSource.Attachment.DownloadDocument(attachment);
		}

		/// <summary>
		/// Writes the attachment to a file of the temporary folder (deleted when the program exits) and gives its
		/// path; null when there is no content.
		/// </summary>
		public static string SaveToFile(string connectionId, string subType, bool overwrite, string fileName)
		{
			byte[] data = ReadData(connectionId, subType);
			if (data == null)
			{
				return null;
			}

			string name = string.IsNullOrEmpty(fileName) ? connectionId : Path.GetFileName(fileName);
			string path = Path.Combine(Path.Combine(AppPaths.AppTempFolder, connectionId), name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			if (!overwrite && File.Exists(path))
			{
				return path;
			}

			File.WriteAllBytes(path, data);
			return path;
		}
	}
}
