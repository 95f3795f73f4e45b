using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum SecurityRoleRight
	{
		AddConnection,
		AddCredential,
		CopyToClipboardCredential,
		DeleteConnection,
		DeleteCredential,
		EditConnection,
		Execute,
		ExportCredential
	}
}
