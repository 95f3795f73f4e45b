using System.Globalization;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The cultures the display text is formatted for (EnumFormatter.Options).
	/// </summary>
	public class LocaleOptions
	{
		public CultureInfo Culture { get; set; }

		public CultureInfo FallbackCulture { get; set; }
	}
}
