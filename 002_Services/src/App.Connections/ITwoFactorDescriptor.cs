using System;

namespace App.Connections
{
	public interface ITwoFactorDescriptor
	{
	}
}
