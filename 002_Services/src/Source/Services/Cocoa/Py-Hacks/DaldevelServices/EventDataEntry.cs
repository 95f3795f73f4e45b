using System;

namespace App.Connections
{
	public struct EventDataEntry
	{
		public uint TypeCode;

		public EventDataUnion Payload;
	}
}
