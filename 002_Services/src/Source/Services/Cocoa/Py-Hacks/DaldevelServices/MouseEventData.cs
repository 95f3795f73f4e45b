using System;

namespace App.Connections
{
	public struct MouseEventData
	{
		public uint Flags;

		public ushort Button;

		public ushort ClickCount;
	}
}
