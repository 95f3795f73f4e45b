using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DateRangeSelectionType
	{
		Between,
		LessThan,
		MoreThan
	}
}
