using System;

namespace App.Connections
{
	public class DuoClient
	{
	}
}
