namespace App.Connections
{
	/// <summary>
	/// A server message the user chose not to see again; DBID names the message (server and expiration).
	/// </summary>
	public class IgnoredSystemMessageInfo
	{
		public IgnoredSystemMessageInfo()
		{
		}

		public IgnoredSystemMessageInfo(string id)
		{
			DBID = id;
		}

		public string DBID { get; set; }

		public string Message { get; set; }
	}
}
