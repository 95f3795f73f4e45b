namespace App.Connections
{
	/// <summary>
	/// Base of the services that word dates, durations and sizes (HumanizerService).
	/// </summary>
	public abstract class HumanizerBase
	{
	}
}
