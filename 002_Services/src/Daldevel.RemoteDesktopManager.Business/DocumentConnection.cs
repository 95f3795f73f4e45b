using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of a document entry.
	/// </summary>
	[Serializable]
	public class DocumentConnection
	{
		public DocumentConnectionType DocumentType { get; set; }

		public string ConnectionSubType { get; set; } = string.Empty;

		public DocumentDataMode DocumentDataMode { get; set; }

		/// <summary>Path or URL of the document (Link mode), or its file name.</summary>
		public string Filename { get; set; } = string.Empty;

		/// <summary>Content of the document when it is kept in the data source.</summary>
		public byte[] Data { get; set; }

		public bool UseWebDefaultCredentials { get; set; }
	}
}
