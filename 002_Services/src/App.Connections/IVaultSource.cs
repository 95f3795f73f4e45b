namespace App.Connections
{
	/// <summary>
	/// A password vault that credential entries take their accounts from.
	/// </summary>
	public interface IVaultSource
	{
	}
}
