namespace App.Connections
{
	/// <summary>
	/// Base of the services that give the app credentials of a cloud store and ask the user for an access token.
	/// </summary>
	public abstract class TokenProviderBase
	{
	}
}
