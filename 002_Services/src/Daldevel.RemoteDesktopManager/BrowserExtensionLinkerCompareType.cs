namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the web browser extension link matches the URL of a page with the URL of an entry.
	/// </summary>
	public enum BrowserExtensionLinkerCompareType
	{
		/// <summary>The host (and port) are the same.</summary>
		Host,

		/// <summary>The page's URL starts with the entry's (a regular expression is matched on the whole URL).</summary>
		PrefixEqual
	}
}
