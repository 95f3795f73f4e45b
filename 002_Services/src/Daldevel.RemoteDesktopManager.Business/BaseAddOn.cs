using System;
using App.Connections;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the session and VPN add-ons: an add-on works from its own settings (the "parameters", an XML text
	/// kept in the entry that may hold the host and the credentials).
	/// </summary>
	public abstract class BaseAddOn : IAddOn
	{
		#region Properties

		public abstract Guid AddOnID { get; }

		public abstract string Name { get; }

		public virtual string AddOnVersion
		{
			get { return GetType().Assembly.GetName().Version.ToString(); }
		}

		public virtual string AddOnDescription
		{
			get { return string.Empty; }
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

		public virtual string GetHost(string parameters)
		{
			return string.Empty;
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

		/// <summary>Gives the parameters with the host set; an add-on without host keeps them as they are.</summary>
		public virtual string SetHost(string parameters, string host)
		{
			return parameters;
		}

		/// <summary>Gives the parameters with the domain set; an add-on without domain keeps them as they are.</summary>
		public virtual string SetDomain(string parameters, string domain)
		{
			return parameters;
		}

		/// <summary>Gives the parameters with the user name set; an add-on without user name keeps them as they are.</summary>
		public virtual string SetUserName(string parameters, string userName)
		{
			return parameters;
		}

		/// <summary>Gives the parameters with the password set; an add-on without password keeps them as they are.</summary>
		public virtual string SetPassword(string parameters, string password)
		{
			return parameters;
		}

		#endregion
	}
}
