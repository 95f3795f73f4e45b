using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One kind held by a data entry, with its settings.
	/// </summary>
	[Serializable]
	public class DataEntryConnectionTypeInfo
	{
		public DataEntryConnectionTypeInfo()
		{
		}

		public DataEntryConnectionTypeInfo(DataEntryConnectionType dataEntryConnectionType, string subConnectionType)
		{
			DataEntryConnectionType = dataEntryConnectionType;
			SubConnectionType = subConnectionType ?? string.Empty;
		}

		public DataEntryConnectionType DataEntryConnectionType { get; set; }

		/// <summary>Sub kind (add-on id or program) of the data entry kind.</summary>
		public string SubConnectionType { get; set; } = string.Empty;

		/// <summary>Settings of the kind, as XML.</summary>
		public string Data { get; set; } = string.Empty;
	}
}
