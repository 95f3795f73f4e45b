using App.Connections;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A session opened in an outside program or a web page.
	/// </summary>
	public class ExternalConnectionResult : ConnectionLaunchInfo
	{
		/// <summary>
		/// The session lasts as long as the web page is open (else it is logged as closed at once).
		/// </summary>
		public bool WaitForPageClose { get; set; }
	}
}
