namespace App.Connections
{
	/// <summary>
	/// The fourth provider of ProviderRegistry2.
	/// </summary>
	public class FourthProvider : IProvider
	{
	}
}
