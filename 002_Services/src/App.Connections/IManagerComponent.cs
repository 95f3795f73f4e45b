namespace App.Connections
{
	/// <summary>
	/// A component of the manager core (ManagerFacade).
	/// </summary>
	public interface IManagerComponent
	{
	}
}
