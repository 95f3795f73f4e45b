namespace App.Connections
{
	/// <summary>
	/// The locale settings of the date formatting (LocaleSettings).
	/// </summary>
	public interface ILocale
	{
	}
}
