namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the session add-ons that also keep credentials (host, user name, domain, password) in their parameters
	/// and may show their session inside the application window.
	/// </summary>
	public abstract class BaseSessionAddOn4 : BaseSessionAddOn3
	{
		#region Properties

		/// <summary>The credentials can come from a credential entry.</summary>
		public virtual bool SupportCredentialRepository
		{
			get { return false; }
		}

		/// <summary>The parameters hold credentials (see GetUserName / SetUserName...).</summary>
		public virtual bool SupportCredentials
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

		public virtual string GetDomain(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetPassword(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetUserName(string parameters)
		{
			return string.Empty;
		}

		public virtual string SetDomain(string parameters, string domain)
		{
			return parameters;
		}

		public virtual string SetHost(string parameters, string host)
		{
			return parameters;
		}

		#endregion
	}
}
