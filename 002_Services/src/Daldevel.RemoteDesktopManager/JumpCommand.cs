using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Run-time state of an entry opened through a jump host.
	/// </summary>
	public class JumpCommand
	{
		/// <summary>Entry this one is opened through.</summary>
		public Connection ParentConnection { get; set; }

		/// <summary>Id of the data source of <see cref="ParentConnection"/>.</summary>
		public string DataSourceID { get; set; } = string.Empty;

		/// <summary>The entry is being opened through a jump host.</summary>
		public bool IsJump
		{
			get { return ParentConnection != null; }
		}
	}
}
