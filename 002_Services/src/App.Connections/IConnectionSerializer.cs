using System;

namespace App.Connections
{
	public interface IConnectionSerializer
	{
	}
}
