using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum VariableMode
	{
		AddHoc,
		Contact,
		Credential,
		Default,
		Gateway,
		Inventory,
		JumpHost,
		Parent,
		PreConnection,
		Session,
		Vpn,
		Web,
		WebWithPassword,
		WebWithUserName
	}
}
