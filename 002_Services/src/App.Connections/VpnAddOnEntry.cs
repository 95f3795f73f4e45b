using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// A VPN program the application can drive: it opens and closes the VPN of an entry (see <see cref="VpnHelper"/>).
	/// It is one of the VPN types an entry can be given: its type value is the VPN application it handles.
	/// </summary>
	public abstract class VpnAddOnEntry : ConnectionData
	{
		protected VpnAddOnEntry(VPNApplication application, string id)
			: base(application, id ?? string.Empty)
		{
		}

		/// <summary>The VPN application (Connection.VPN.Application) this entry handles.</summary>
		public VPNApplication Application
		{
			get { return TypeValue is VPNApplication ? (VPNApplication)TypeValue : VPNApplication.None; }
		}

		public abstract string Name { get; }

		/// <summary>Opens the VPN of <paramref name="connection"/>; gives what is known of the opened VPN, or null.</summary>
		public abstract HostAvailabilityResult Open(Connection connection);

		/// <summary>Closes the VPN of <paramref name="connection"/>; true when it was closed.</summary>
		public abstract bool Close(Connection connection);
	}
}
