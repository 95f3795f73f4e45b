namespace App.Connections
{
	/// <summary>
	/// An item of the keychain.
	/// </summary>
	public interface IKeyChainItem
	{
	}
}
