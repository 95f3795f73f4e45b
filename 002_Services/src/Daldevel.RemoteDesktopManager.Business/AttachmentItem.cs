using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A document attached to an entry (its description; the content is stored by the data source).
	/// </summary>
	[Serializable]
	public class AttachmentItem
	{
		public AttachmentItem()
		{
			ID = Guid.NewGuid();
			CreationDateTime = DateTime.Now;
		}

		public Guid ID { get; set; }

		/// <summary>
		/// The entry the document is attached to.
		/// </summary>
		public Guid ConnectionID { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		[XmlElement("FileName")]
		public string Filename { get; set; }

		/// <summary>
		/// Size of the content in bytes.
		/// </summary>
		public long Size { get; set; }

		public string CreatedBy { get; set; }

		public DateTime CreationDateTime { get; set; }

		/// <summary>
		/// Private documents are visible to their owner only (embedded data of add-ons).
		/// </summary>
		public bool IsPrivate { get; set; }

		/// <summary>
		/// Kind of private embedded data (add-on sub type).
		/// </summary>
		public string PrivateSubType { get; set; }

		/// <summary>
		/// Encrypted password protecting the document.
		/// </summary>
		public string SafePassword { get; set; }

		public string GroupName { get; set; }

		/// <summary>
		/// The security group of the entry the document belongs to.
		/// </summary>
		public Guid SecurityGroup { get; set; }

		/// <summary>
		/// The history row of the entry the document was attached to; empty for the current entry.
		/// </summary>
		public string HistoryID { get; set; }
	}
}
