using System;
using System.Runtime.Serialization;

namespace App.Connections
{
	/// <summary>
	/// Thrown when the user cancels a data source operation (login, load, synchronization).
	/// </summary>
	[Serializable]
	public class CancelledException : Exception
	{
		public CancelledException()
			: base("The operation was cancelled.")
		{
		}

		public CancelledException(string message)
			: base(message)
		{
		}

		protected CancelledException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
