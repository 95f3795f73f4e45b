namespace App.Connections
{
	/// <summary>
	/// The RDP preferences and their conversions (PreferencesFacade).
	/// </summary>
	public interface IUserPreferences
	{
	}
}
