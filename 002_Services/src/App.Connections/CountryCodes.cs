namespace App.Connections
{
	/// <summary>
	/// Short texts of the program in English: units, durations, log message titles, default names.
	/// </summary>
	public static class CountryCodes
	{
		public const string A32bit = "32-bit";

		public const string A64bit = "64-bit";

		public const string Byte = "byte";

		public const string Bytes = "bytes";

		public const string CharSpace = " ";

		public const string ConnectionManagerOpenSessionDefaultMessage = "Session opened";

		public const string ConnectionManagerOpenSessionQuickConnectDefaultMessage = " (quick connect)";

		public const string CreateMyDefaultPrivateKey_MyDefaultPrivateKey = "My default private key";

		public const string CreatedByUnknown = "Unknown";

		public const string CredentialSourceMode_MyDefault = "My default credentials";

		public const string DatabaseUpgradeSuccessful = "The database upgrade succeeded.";

		public const string DayLowercase = "day";

		public const string DayLowercaseRemaining = "day remaining";

		public const string DaysLowercase = "days";

		public const string DaysLowercaseRemaining = "days remaining";

		public const string DefaultTemplateName = "Default";

		public const string GB = "GB";

		public const string HourLowercase = "hour";

		public const string HoursLowercase = "hours";

		public const string KB = "KB";

		public const string LastDay = "Last day";

		public const string LessThanAMonth = "Less than a month";

		public const string LogMessage_CloseVPN = "Close VPN";

		public const string LogMessage_Connecting = "Connecting";

		public const string LogMessage_CredentialsSentToPlugin = "Credentials sent to the plug-in";

		public const string LogMessage_Disconnected = "Disconnected";

		public const string LogMessage_EntryAdded = "Entry added";

		public const string LogMessage_EntryDeleted = "Entry deleted";

		public const string LogMessage_EntryEdited = "Entry edited";

		public const string LogMessage_EntryShortcutAdded = "Entry shortcut added";

		public const string LogMessage_EntryShortcutDeleted = "Entry shortcut deleted";

		public const string LogMessage_ExportedAllDocuments = "All documents exported";

		public const string LogMessage_ExportedEntry = "Entry exported";

		public const string LogMessage_Info = "Information";

		public const string LogMessage_MacroScriptTool = "Macro/script/tool";

		public const string LogMessage_MacroScriptToolXExecuted = "Macro/script/tool {0} executed";

		public const string LogMessage_MacroScriptToolXExecutedViaRDMAgent = "Macro/script/tool {0} executed by the agent";

		public const string LogMessage_OpenVPN = "Open VPN";

		public const string LogMessage_ViewedEntry = "Entry viewed";

		public const string MB = "MB";

		public const string MinLowercase = "min";

		public const string MinsLowercase = "mins";

		public const string MonthLowercase = "month";

		public const string MonthsLowercase = "months";

		public const string NotYetOccured = "Not yet occurred";

		public const string Overdue = "Overdue";

		public const string SecLowercase = "sec";

		public const string SecsLowercase = "secs";

		public const string SkypeInstallationPathLabel = "Skype installation path";

		public const string Today = "Today";

		public const string YearLowercase = "year";

		public const string YearsLowercase = "years";
	}
}
