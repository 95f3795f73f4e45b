/*
 * Web service proxy subclass whose requests close the connection after each call and accept gzip
 * responses; it also adds a Ping wrapper and two settable properties, with RetryCount starting at
 * 1.
 */
using System;
using System.Net;
using Daldevel.RemoteDesktopManager.RDMSProxy;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [System.Serializable()]
    [System.Web.Services.WebServiceBindingAttribute(Name = "RDMSServicesSoap", Namespace = "http://vendor.example/rdms")]
    public class RDMSServicesSafe : RDMSServices
    {
        public RDMSServicesSafe()
        {
            RetryCount = 1;
        }

        public int RetryCount { get; set; }
        public bool UserCanceled { get; set; }

        public bool Ping()
        {
            return NoSessionNoAuth();
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(uri);
            // Each request opens a fresh connection instead of reusing a kept-alive one.
            request.KeepAlive = false;
            request.AutomaticDecompression = DecompressionMethods.GZip;
            return request;
        }
    }
}
