using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Intel AMT settings of an entry: the machine's AMT web interface and its account.
	/// </summary>
	[Serializable]
	public class IntelConnection
	{
		public string Host { get; set; } = string.Empty;

		public string Username { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public IntelAMTKVMRedirectionType RedirectionType { get; set; }
	}
}
