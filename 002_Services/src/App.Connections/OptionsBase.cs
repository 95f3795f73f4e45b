namespace App.Connections
{
	/// <summary>
	/// Base of the facades over the application options (OptionsFacade).
	/// </summary>
	public abstract class OptionsBase
	{
	}
}
