using System;

namespace App.Connections
{
	public class List<T>
	{
	}
}
