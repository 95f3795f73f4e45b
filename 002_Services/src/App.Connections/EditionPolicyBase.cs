namespace App.Connections
{
	/// <summary>
	/// Base of the components that say which features the edition locks.
	/// </summary>
	public abstract class EditionPolicyBase
	{
	}
}
