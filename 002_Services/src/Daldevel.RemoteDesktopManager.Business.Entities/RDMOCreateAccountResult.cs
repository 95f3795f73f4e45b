namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Result of an account creation on Remote Desktop Manager Online.
	/// </summary>
	public enum RDMOCreateAccountResult
	{
		Error = 0,
		Created = 1,
		UnableToCreate = 2,
		AlreadyExists = 3
	}
}
