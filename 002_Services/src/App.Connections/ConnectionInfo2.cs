using System;

namespace App.Connections
{
	public class ConnectionInfo2
	{
	}
}
