using System;

namespace RemoteDesktopManager.AddOn
{
	public class EmbeddedDataInfo
	{
	}
}
