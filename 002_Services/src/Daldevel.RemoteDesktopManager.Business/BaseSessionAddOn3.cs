using System;
using System.Diagnostics;
using App.Connections;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the session add-ons: an add-on opens its sessions in an outside program, started from the
	/// add-on's own settings (the "parameters", an XML text kept in the entry).
	/// </summary>
	public abstract class BaseSessionAddOn3 : IAddOn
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

		public virtual SessionAddOnConnectionCategory ConnectionCategory
		{
			get { return SessionAddOnConnectionCategory.Remote; }
		}

		/// <summary>Words that find the add-on in a search.</summary>
		public virtual string[] Keywords
		{
			get { return new string[0]; }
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

		/// <summary>The session can be shown inside the application window.</summary>
		public virtual bool SupportEmbedded
		{
			get { return false; }
		}

		/// <summary>The session can be opened in an outside program (<see cref="ConnectExternal"/>).</summary>
		public virtual bool SupportExternal
		{
			get { return true; }
		}

		/// <summary>The add-on can run before the session opens.</summary>
		public virtual bool SupportPreConnect
		{
			get { return false; }
		}

		#endregion

		#region Methods

		/// <summary>Gives the editor of the add-on's settings; none by default.</summary>
		public virtual ISessionEditorUserControl CreateEditor()
		{
			return null;
		}

		/// <summary>Opens the session in an outside program; gives the started process, or null when nothing started.</summary>
		public virtual Process ConnectExternal(string parameters)
		{
			return null;
		}

		/// <summary>Gives the processes of the sessions this add-on has open.</summary>
		public virtual Process[] GetOpenedConnections()
		{
			return new Process[0];
		}

		public virtual string GetHost(string parameters)
		{
			return string.Empty;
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
