using System;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// An entry a notification concerns: the entry, the kind of notification and where the entry is to be saved.
	/// </summary>
	public class ConnectionReference
	{
		public Guid ConnectionID { get; set; }

		public string DescriptorID { get; set; }

		public ConnectionDataSourceDestination SourceDestination { get; set; }
	}
}
