using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// LogMeIn settings of an entry.
	/// </summary>
	[Serializable]
	public class LogMeInConnection
	{
		public WebBrowserApplication WebBrowserApplication { get; set; }
	}
}
