using System.Diagnostics;
using Daldevel.RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the session add-ons: an add-on opens its sessions in an outside program, started from the
	/// add-on's own settings.
	/// </summary>
	public abstract class BaseSessionAddOn3 : BaseAddOn
	{
		#region Properties

		public virtual SessionAddOnConnectionCategory ConnectionCategory
		{
			get { return SessionAddOnConnectionCategory.Remote; }
		}

		/// <summary>Words that find the add-on in a search.</summary>
		public virtual string[] Keywords
		{
			get { return new string[0]; }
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

		#endregion
	}
}
