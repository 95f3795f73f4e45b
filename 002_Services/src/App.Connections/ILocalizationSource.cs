namespace App.Connections
{
	/// <summary>
	/// The cultures and localized texts of the program (LocalizationFacade).
	/// </summary>
	public interface ILocalizationSource
	{
	}
}
