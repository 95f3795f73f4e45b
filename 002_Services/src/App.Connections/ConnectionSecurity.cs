using System;

namespace App.Connections
{
	public class ConnectionSecurity
	{
		public virtual void Persist()
		{
		}
	}
}
