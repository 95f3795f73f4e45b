namespace App.Connections
{
	/// <summary>
	/// The seventh provider of ProviderRegistry2.
	/// </summary>
	public class SeventhProvider : IProvider
	{
	}
}
