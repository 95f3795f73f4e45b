namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the session add-ons whose credentials may come from a credential entry and that may show their
	/// session inside the application window.
	/// </summary>
	public abstract class BaseSessionAddOn4 : BaseSessionAddOn3
	{
		#region Properties

		/// <summary>The credentials can come from a credential entry.</summary>
		public virtual bool SupportCredentialRepository
		{
			get { return false; }
		}

		#endregion

		#region Methods

		/// <summary>Gives the view that shows the session inside the application window; none by default.</summary>
		public virtual IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
		{
			return null;
		}

		#endregion
	}
}
