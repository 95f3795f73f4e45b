using System.Runtime.InteropServices;

namespace App.Connections
{
	[StructLayout(LayoutKind.Explicit)]
	public struct EventDataUnion
	{
		[FieldOffset(0)]
		public PointerEventData PointerData;

		[FieldOffset(0)]
		public KeyboardEventData KeyboardData;

		[FieldOffset(0)]
		public MouseEventData MouseData;
	}
}
