using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class RDMSServices
	{
		protected virtual WebRequest GetWebRequest(Uri uri)
		{
			return default(WebRequest);
		}
	}
}
