namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Excel document type.
	/// </summary>
	public class DocumentHandler4 : ConnectionItem
	{
		public DocumentHandler4()
			: base(DocumentConnectionType.Excel, "Excel workbook", new[] { "*.xls", "*.xlsx" }, false, true)
		{
		}
	}
}
