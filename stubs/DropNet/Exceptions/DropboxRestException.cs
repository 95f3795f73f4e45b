// Stand-in for DropNet.Exceptions.DropboxRestException (the Dropbox service can't be reached here): an error
// answer of the service, with its HTTP response.
using System;
using System.Net;
using RestSharp;

namespace DropNet.Exceptions
{
	[Serializable]
	public class DropboxRestException : Exception
	{
		public DropboxRestException(IRestResponse response)
			: base(response.StatusDescription ?? response.StatusCode.ToString())
		{
			Response = response;
			StatusCode = response.StatusCode;
		}

		public HttpStatusCode StatusCode { get; private set; }

		public IRestResponse Response { get; private set; }
	}
}
