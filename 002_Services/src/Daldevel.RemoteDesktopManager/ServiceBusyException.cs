using System;
using System.Runtime.Serialization;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A server could not serve a login now (disabled data source, licence or user limits...); the login may be tried again.
	/// </summary>
	[Serializable]
	public class ServiceBusyException : Exception
	{
		public ServiceBusyException()
			: base("The service cannot accept the login at this time.")
		{
		}

		public ServiceBusyException(string message)
			: base(message)
		{
		}

		protected ServiceBusyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
