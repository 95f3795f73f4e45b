namespace App.Connections
{
	/// <summary>
	/// The formats of the current culture as a service (AppServices.CurrentCulture).
	/// </summary>
	public class CultureFormatService
	{
		public string ShortDateFormat(bool withTime)
		{
			return withTime ? DateFormats.GetDateTimeFormat(false, false) : DateFormats.GetDatePattern(false);
		}
	}
}
