using System;
using App.Connections;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the VPN add-ons: an add-on opens and closes a VPN from its own settings
	/// (the "parameters", an XML text that holds the host and the credentials).
	/// </summary>
	public abstract class BaseVPNAddOn3 : IAddOn
	{
		#region Properties

		public abstract Guid AddOnID { get; }

		public abstract string Name { get; }

		public virtual string AddOnDescription
		{
			get { return string.Empty; }
		}

		public virtual string AddOnVersion
		{
			get { return GetType().Assembly.GetName().Version.ToString(); }
		}

		/// <summary>The add-on has no image of its own unless it gives one.</summary>
		public virtual ImageResource SmallImage
		{
			get { return null; }
		}

		public virtual ImageResource LargeImage
		{
			get { return null; }
		}

		/// <summary>The parameters hold credentials (see GetUserName / SetUserName...).</summary>
		public virtual bool SupportCredentials
		{
			get { return false; }
		}

		#endregion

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

		public virtual string GetDomain(string parameters)
		{
			return string.Empty;
		}

		public virtual string GetHost(string parameters)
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

		/// <summary>Gives the parameters with the domain set; an add-on without domain keeps them as they are.</summary>
		public virtual string SetDomain(string parameters, string domain)
		{
			return parameters;
		}

		public virtual string SetHost(string parameters, string host)
		{
			return parameters;
		}

		public virtual string SetPassword(string parameters, string password)
		{
			return parameters;
		}

		public virtual string SetUserName(string parameters, string userName)
		{
			return parameters;
		}

		#endregion
	}
}
