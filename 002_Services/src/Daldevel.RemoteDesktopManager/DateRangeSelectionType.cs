namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which rows a date selects: those up to it (Between), before it or after it.
	/// </summary>
	public enum DateRangeSelectionType
	{
		Between = 0,
		LessThan,
		MoreThan
	}
}
