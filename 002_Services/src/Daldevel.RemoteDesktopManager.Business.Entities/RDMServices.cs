using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	public class RDMServices
	{
		protected virtual WebRequest GetWebRequest(System.Uri uri)
		{
			return default(WebRequest);
		}
	}
}
