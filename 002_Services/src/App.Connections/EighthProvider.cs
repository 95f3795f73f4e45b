namespace App.Connections
{
	/// <summary>
	/// The eighth provider of ProviderRegistry2.
	/// </summary>
	public class EighthProvider : IProvider
	{
	}
}
