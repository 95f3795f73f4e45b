namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the VPN add-ons: an add-on opens and closes a VPN from its own settings
	/// (the parameters hold the host and the credentials).
	/// </summary>
	public abstract class BaseVPNAddOn3 : BaseAddOn
	{
		#region Methods

		/// <summary>Opens the VPN; gives what is known of the opened VPN, or null when there is nothing to report.</summary>
		public virtual HostAvailabilityResult Open(string parameters)
		{
			return null;
		}

		/// <summary>Closes the VPN; true when it was closed.</summary>
		public virtual bool Close(string vpnName, string parameters)
		{
			return false;
		}

		#endregion
	}
}
