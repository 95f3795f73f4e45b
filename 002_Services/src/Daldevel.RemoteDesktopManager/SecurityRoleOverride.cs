namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How a right of an entry or a folder is granted.
	/// </summary>
	public enum SecurityRoleOverride
	{
		/// <summary>Inherited from the parent folders.</summary>
		None,
		/// <summary>Everyone, the parent folders still apply.</summary>
		AllowAll,
		/// <summary>Everyone, the parent folders are ignored.</summary>
		AllowAllNoInherited,
		/// <summary>The users and roles listed.</summary>
		Custom,
		/// <summary>No one.</summary>
		DenyAll
	}
}
