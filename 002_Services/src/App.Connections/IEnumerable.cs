using System;

namespace App.Connections
{
	public interface IEnumerable<T>
	{
	}
}
