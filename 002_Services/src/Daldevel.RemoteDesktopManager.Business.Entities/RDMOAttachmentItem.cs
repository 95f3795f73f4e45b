using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A document attached to an entry, as sent to and read from a server (RDMS, RDMO).
	/// </summary>
	[Serializable]
	public class RDMOAttachmentItem : AttachmentItemEntity
	{
		public static RDMOAttachmentItem FromAttachmentItem(AttachmentItem item)
		{
			if (item == null)
			{
				return null;
			}

			var result = new RDMOAttachmentItem();
			result.CopyFrom(item);
			return result;
		}
	}
}
