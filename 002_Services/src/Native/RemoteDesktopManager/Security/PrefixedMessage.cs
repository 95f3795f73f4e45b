/*
 * Pairs a message text with a prefix, both settable after construction, and joins them on demand.
 */
namespace App.Connections
{
	public class PrefixedMessage
	{
		private string _message;

		private string _prefix;

		public PrefixedMessage(string message, string prefix)
		{
			Message = message;
			Prefix = prefix;
		}

		public string FullMessage
		{
			get
			{
				// Rebuilt on each read, so later changes to Prefix or Message show up here.
				return Prefix + StringTable.ReadString(7552) + Message;
			}
		}

		public string Message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
			}
		}

		public string Prefix
		{
			get
			{
				return _prefix;
			}
			set
			{
				_prefix = value;
			}
		}
	}
}
