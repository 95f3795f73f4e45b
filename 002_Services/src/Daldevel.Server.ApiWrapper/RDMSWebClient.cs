using System;

namespace Daldevel.Server.ApiWrapper
{
	public class RDMSWebClient
	{
	}
}
