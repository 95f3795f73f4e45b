namespace App.Connections
{
	/// <summary>
	/// A kind of entry notification (NotificationManager): finds the entries it concerns.
	/// </summary>
	public interface IDescriptor
	{
		string ID { get; }

		/// <summary>The user may hide the notifications of this kind.</summary>
		bool IsIgnorable { get; }

		ConnectionReference[] FindConnections();

		bool Supports(ConnectionReference reference);
	}
}
