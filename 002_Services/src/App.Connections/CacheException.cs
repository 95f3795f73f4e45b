using System;
using System.Runtime.Serialization;

namespace App.Connections
{
	/// <summary>
	/// Thrown when a data source can't be reached and its entries can only come from the offline cache.
	/// </summary>
	[Serializable]
	public class CacheException : Exception
	{
		public CacheException()
			: base("The data source is not available.")
		{
		}

		public CacheException(string message)
			: base(message)
		{
		}

		public CacheException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected CacheException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
