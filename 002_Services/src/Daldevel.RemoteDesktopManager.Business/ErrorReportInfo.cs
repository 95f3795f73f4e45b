namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Who sends an error report or a support request, and what it says.
	/// </summary>
	public class ErrorReportInfo
	{
		public string Name { get; set; }

		public string Email { get; set; }

		public string CompanyName { get; set; }

		public string Message { get; set; }
	}
}
