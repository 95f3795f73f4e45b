namespace App.Connections
{
	/// <summary>
	/// The entry reports and their style sheets.
	/// </summary>
	public interface IReportCatalog
	{
	}
}
