using System;

namespace App.Connections
{
	public class GoogleAuthenticatorDescriptor
	{
	}
}
