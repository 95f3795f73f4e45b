namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which entry a variable is read from.
	/// </summary>
	public enum VariableMode
	{
		Default,
		Session,
		Parent,
		Credential,
		Vpn,
		Gateway,
		JumpHost,
		Contact,
		Inventory,
		PreConnection,
		AddHoc,
		Web,
		WebWithUserName,
		WebWithPassword
	}
}
