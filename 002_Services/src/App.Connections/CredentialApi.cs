using System;

namespace App.Connections
{
	public enum CredentialApi
	{
		CRED_PERSIST,
		CRED_TYPE
	}
}
