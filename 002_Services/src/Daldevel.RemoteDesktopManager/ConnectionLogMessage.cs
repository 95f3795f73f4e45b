using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ConnectionLogMessage
	{
		Exported,
		GroupAdded,
		GroupDeleted,
		GroupUpdated,
		IdentificationSuccessful,
		PolicyExceptionAdded,
		PolicyExceptionDeleted,
		PolicyExceptionEdited,
		RoleAdded,
		RoleDeleted,
		RoleUpdated,
		UserAdded,
		UserDeleted,
		UserUpdated
	}
}
