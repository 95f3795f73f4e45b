namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Values of the remote desktop core.
	/// </summary>
	public static class Core
	{
		/// <summary>
		/// The version of the Remote Desktop Connection client the RDP sessions present.
		/// </summary>
		public enum ClientSpec
		{
			RDC6,
			RDC7,
			RDC8
		}
	}
}
