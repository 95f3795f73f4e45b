namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What the entry editor is asked to show.
	/// </summary>
	public class ConnectionEditRequest
	{
		public Connection Connection { get; set; }

		public bool IsNew { get; set; }

		public ConnectionEditMode ConnectionEditMode { get; set; }

		public bool ShowSidebar { get; set; }

		public bool ShowGeneralTab { get; set; } = true;

		public bool CanChangeType { get; set; }

		/// <summary>The entry edited is the "my default private key" template.</summary>
		public bool IsMyDefaultPrivateKeyMode { get; set; }
	}
}
