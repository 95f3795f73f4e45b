namespace App.Connections
{
	/// <summary>
	/// Opens the keychains of an outside password manager.
	/// </summary>
	public interface IKeychainProvider
	{
	}
}
