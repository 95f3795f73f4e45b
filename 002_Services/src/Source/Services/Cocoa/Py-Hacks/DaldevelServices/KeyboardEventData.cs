using System;

namespace App.Connections
{
	public struct KeyboardEventData
	{
		public ushort KeyCode;

		public ushort ScanCode;

		public uint Timestamp;

		public uint ExtraInfo;

		public IntPtr Handle;
	}
}
