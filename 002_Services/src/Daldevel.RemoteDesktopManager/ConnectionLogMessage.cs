namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of an activity-log message (stored as its number in the data source log and sent as a number by RDMO).
	/// The aliases are the names some callers use for the same message.
	/// </summary>
	public enum ConnectionLogMessage
	{
		OpeningConnection = 0,
		ConnectionStarted = OpeningConnection,
		OpeningError = 1,
		ConnectionFailed = OpeningError,
		ConnectionEnded = 2,
		ClosingError = 3,
		Exported = 4,
		IdentificationSuccessful = 5,
		GroupAdded = 6,
		GroupUpdated = 7,
		GroupDeleted = 8,
		RoleAdded = 9,
		RoleCreated = RoleAdded,
		RoleUpdated = 10,
		RoleDeleted = 11,
		UserAdded = 12,
		UserCreated = UserAdded,
		UserUpdated = 13,
		UserDeleted = 14,
		PolicyExceptionAdded = 15,
		PolicyExceptionEdited = 16,
		PolicyExceptionDeleted = 17,
		RepositoryOpened = 18,
		RepositoryUpdated = 19,
		RepositoryDeleted = 20
	}
}
