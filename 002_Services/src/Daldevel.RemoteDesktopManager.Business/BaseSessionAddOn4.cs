using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class BaseSessionAddOn4
	{
		public virtual IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
		{
			return default(IEmbeddedSessionUserControl);
		}

		public virtual ISessionEditorUserControl CreateEditor()
		{
			return default(ISessionEditorUserControl);
		}

		public virtual string GetDomain(string parameters)
		{
			return default(string);
		}

		public virtual string GetHost(string parameters)
		{
			return default(string);
		}

		public virtual string GetPassword(string parameters)
		{
			return default(string);
		}

		public virtual string GetUserName(string parameters)
		{
			return default(string);
		}

		public virtual string SetDomain(string parameters, string domain)
		{
			return default(string);
		}

		public virtual string SetHost(string parameters, string host)
		{
			return default(string);
		}

		public virtual string SetPassword(string parameters, string password)
		{
			return default(string);
		}

		public virtual string SetUserName(string parameters, string userName)
		{
			return default(string);
		}

		public virtual string AddOnDescription { get; set; }

		public virtual Guid AddOnID { get; set; }

		public virtual string[] Keywords { get; set; }

		public virtual ImageResource LargeImage { get; set; }

		public virtual string Name { get; set; }

		public virtual ImageResource SmallImage { get; set; }

		public virtual bool SupportCredentialRepository { get; set; }

		public virtual bool SupportCredentials { get; set; }

		public virtual bool SupportEmbedded { get; set; }

		public virtual Process ConnectExternal(string parameters)
		{
			return default(Process);
		}
	}
}
