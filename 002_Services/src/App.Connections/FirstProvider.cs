namespace App.Connections
{
	/// <summary>
	/// The first provider of ProviderRegistry2.
	/// </summary>
	public class FirstProvider : IProvider
	{
	}
}
