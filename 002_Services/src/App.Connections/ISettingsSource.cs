namespace App.Connections
{
	/// <summary>
	/// The pieces of the printable entry reports.
	/// </summary>
	public interface ISettingsSource
	{
	}
}
