using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum LocalLogRecordType
	{
		Both,
		DatabaseOnly,
		FileOnly
	}
}
