using System.Net;

namespace Daldevel.Utils
{
	/// <summary>
	/// HTML and URL encoding helpers.
	/// </summary>
	public static class HtmlUtils
	{
		/// <summary>
		/// Decodes a URL-encoded value: %XX escapes (UTF-8) and '+' for a space.
		/// </summary>
		public static string UrlDecode(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			return WebUtility.UrlDecode(value);
		}
	}
}
