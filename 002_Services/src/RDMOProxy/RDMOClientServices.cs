/*
 * Extends the RDMServices client with a retry count that starts at 1, a cancel flag, Ping through
 * NoSessionNoAuth, and custom settings on each HTTP request.
 */
using System;
using System.Net;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography.X509Certificates;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.ApiWrapper;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    public class RDMOClientServices : RDMServices
    {
        public RDMOClientServices()
        {
            this.RetryCount = 1;
        }

        public int RetryCount { get; set; }

        public bool UserCanceled { get; set; }

        public bool Ping()
        {
            return base.NoSessionNoAuth();
        }

        /// <summary>
        /// The cast assumes the base returns an HttpWebRequest; keep-alive is off, so each call
        /// opens a new connection, and gzip responses are decompressed automatically.
        /// </summary>
        protected override WebRequest GetWebRequest(System.Uri uri)
        {
            HttpWebRequest webRequest = (HttpWebRequest)base.GetWebRequest(uri);

            webRequest.KeepAlive = false;
            webRequest.AutomaticDecompression = DecompressionMethods.GZip;

            return webRequest;
        }

    }
}
