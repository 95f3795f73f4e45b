using System;

namespace App.Connections
{
	/// <summary>
	/// XML text that cannot be read as the object asked for (thrown by Serializer.Deserialize).
	/// </summary>
	[Serializable]
	public class DeserializationException : InvalidOperationException
	{
		public DeserializationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
