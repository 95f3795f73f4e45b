using System.Collections.Generic;

namespace App.Connections
{
	/// <summary>
	/// The link's (Linker) JSON answer to a request of the web browser extension.
	/// </summary>
	public class Response
	{
		public Response(string requestType)
		{
			RequestType = requestType;
			Entries = new List<Entry>();
		}

		public string RequestType { get; set; }

		public bool Success { get; set; }

		public string Error { get; set; }

		public string Id { get; set; }

		public string Version { get; set; }

		/// <summary>Number of entries that match the URL of the request.</summary>
		public int Count { get; set; }

		public string Nonce { get; set; }

		public string Verifier { get; set; }

		public List<Entry> Entries { get; set; }
	}
}
