using System.Linq;
using System.Net;

namespace App.Connections
{
    /// <summary>
    /// This object is returned from API methods that expect a file download as
    /// a response. This object contains the response, in the form of a byte
    /// array, and the HttpResponse.
    /// </summary>
    public class DownloadResult
    {
        /// <summary>
        /// Leaves both properties null until they are set.
        /// </summary>
        public DownloadResult() { }
        /// <summary>
        /// Stores the given array and response as passed, with no copy and no null check, so
        /// changes to the caller's array show through ByteArray.
        /// </summary>
        public DownloadResult(byte[] data, HttpWebResponse httpResponse)
        {
            this.ByteArray = data;
            this.HttpResponse = httpResponse;
        }
        /// <summary>
        /// This is the response content returned from an API method that expects
        /// a file download.
        /// </summary>
        public byte[] ByteArray { get; set; }

        /// <summary>
        /// This is the entire HttpResponse based on the file download API response.
        /// </summary>
        public HttpWebResponse HttpResponse { get; set; }
    }
}
