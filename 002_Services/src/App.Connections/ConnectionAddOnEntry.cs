using System;

namespace App.Connections
{
	public class ConnectionAddOnEntry
	{
	}
}
