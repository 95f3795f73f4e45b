using System;

namespace App.Connections
{
	/// <summary>
	/// The style sheet file of an entry report (AppConfig.ActionQueueSettings.Reports).
	/// </summary>
	[Serializable]
	public class ReportSetting
	{
		public Guid ReportID { get; set; }

		/// <summary>The CSS file; it may hold variables ($NAME$, %ENV%).</summary>
		public string CssFilename { get; set; }
	}
}
