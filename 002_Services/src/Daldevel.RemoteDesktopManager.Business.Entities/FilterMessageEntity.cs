using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Filter of the server's administration log messages.
	/// </summary>
	[Serializable]
	public class FilterMessageEntity
	{
		public int? Category { get; set; }

		public int? MessageType { get; set; }

		public DateTime? FromDate { get; set; }

		public DateTime? ToDate { get; set; }

		public string UserName { get; set; }

		public string Text { get; set; }
	}
}
