using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class BaseSessionAddOn3
	{
		public virtual Process ConnectExternal(string parameters)
		{
			return default(Process);
		}

		public virtual Process[] GetOpenedConnections()
		{
			return default(Process[]);
		}

		public virtual string GetHost(string parameters)
		{
			return default(string);
		}

		public virtual string SetUserName(string parameters, string userName)
		{
			return default(string);
		}

		public virtual string SetPassword(string parameters, string password)
		{
			return default(string);
		}

		public virtual Guid AddOnID { get; set; }

		public virtual ISessionEditorUserControl CreateEditor()
		{
			return default(ISessionEditorUserControl);
		}

		public virtual SessionAddOnConnectionCategory ConnectionCategory { get; set; }

		public virtual string AddOnDescription { get; set; }

		public virtual bool SupportEmbedded { get; set; }

		public virtual bool SupportPreConnect { get; set; }

		public virtual string Name { get; set; }

		public virtual ImageResource SmallImage { get; set; }

		public virtual ImageResource LargeImage { get; set; }
	}
}
