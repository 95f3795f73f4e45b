namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How a usage value of the data source info report is shown.
	/// </summary>
	public enum DataSourceInfoUnitDisplayType
	{
		Number = 0,
		KiloByte,
		Percentage,
		PercentageKiloByte,
		Attachment
	}
}
