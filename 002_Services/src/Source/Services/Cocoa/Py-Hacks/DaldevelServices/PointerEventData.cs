using System;

namespace App.Connections
{
	public struct PointerEventData
	{
		public int X;

		public int Y;

		public uint Modifiers;

		public uint Timestamp;

		public uint ExtraInfo;

		public IntPtr Handle;
	}
}
