namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a document entry.
	/// </summary>
	public enum DocumentConnectionType
	{
		Other,
		Pdf = 1,
		Word = 2,
		Excel = 3,
		PowerPoint = 4,
		Image = 5,
		Text = 6,
		Rtf = 7,
		Html = 8,
		KeePassItem = 9,
		Archive = 10
	}
}
