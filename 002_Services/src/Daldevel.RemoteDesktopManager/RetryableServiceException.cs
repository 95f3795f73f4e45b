using System;
using System.Runtime.Serialization;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A server refused a call for a reason the user can fix (expired subscription, disabled or locked user...);
	/// the call may be tried again after a new login.
	/// </summary>
	[Serializable]
	public class RetryableServiceException : Exception
	{
		public RetryableServiceException()
		{
		}

		public RetryableServiceException(string message)
			: base(message)
		{
		}

		public RetryableServiceException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected RetryableServiceException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
