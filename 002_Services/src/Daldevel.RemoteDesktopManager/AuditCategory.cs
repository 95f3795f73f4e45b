using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The log event written when a session whose end the log follows is closed.
	/// </summary>
	public class AuditCategory : ILogEndEvent
	{
		/// <param name="resultID">ID of the opening event this event closes.</param>
		/// <param name="dataSourceID">ID of the data source of the entry.</param>
		/// <param name="connection">The entry.</param>
		/// <param name="closePrompt">Comment typed by the user when the session was closed.</param>
		/// <param name="activeTime">Seconds the session was active.</param>
		public AuditCategory(string resultID, string dataSourceID, Connection connection, string closePrompt, int? activeTime)
			: base(resultID, dataSourceID, connection, closePrompt, activeTime)
		{
		}
	}
}
