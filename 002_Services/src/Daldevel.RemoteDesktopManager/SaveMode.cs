using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum SaveMode
	{
		Create,
		Delete,
		Edit
	}
}
