using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DataSourceInfoUnitDisplayType
	{
		Attachment,
		KiloByte,
		Number,
		Percentage,
		PercentageKiloByte
	}
}
