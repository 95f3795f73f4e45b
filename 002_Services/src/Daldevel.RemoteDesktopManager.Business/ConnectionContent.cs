namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Which entries of the current data source a list is made of (see ConnectionHelper.GetConnectionsByContent;
	/// the numbers are those the callers use).
	/// </summary>
	public enum ConnectionContent
	{
		Active = 0,
		Matching = 1,
		LocalTemplates = 2,
		SharedTemplates = 3,
		Local = 4,
		Predicate = 5,
		ArrayPredicate = 6,
		Safe = 7,
		Visible = 8,
		Shared = 9,
		Enabled = 10,
		DataEntry = 11,
		Selectable = 12,
		Valid = 13,
		Connected = 14,
		Filtered = 15,
		Documents = 16,
		ConnectionsMatching = 18
	}
}
