/*
 * Requests a server-information document from a base URL over HTTP and turns it into a
 * WebServerInfo object. GetServerInfo builds the request with CreateRequest, reads the body
 * through ReadContent and deserializes it only when the body is XML. A missing stream, a non-OK
 * status, non-XML content or a caught exception all lead to a null result.
 */
using System;
using System.IO;
using System.Net;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace App.Connections
{
    public class WebServerInfoClient
    {
	readonly string serverUrl;

	public WebServerInfoClient( string serverUrl )
	{
	    // Trailing slashes are stripped first, so a base URL ending in "/" or "//" is stored the
	    // same as one without them.
	    serverUrl = serverUrl.TrimEnd( '/' );
	    this.serverUrl = serverUrl;
	}

	public WebServerInfo GetServerInfo(  )
	{
	    HttpWebRequest request = CreateRequest( string.Format( StringTable.ReadString(573792), (object)serverUrl, (object)StringTable.ReadString(573807)), StringTable.ReadString(554306) );
	    WebServerInfo serverInfo = null;
	    try
	    {
		using( HttpWebResponse response = (HttpWebResponse)request.GetResponse() )
		{
		    Stream stream = response.GetResponseStream();
		    if ( stream == null || response.StatusCode != HttpStatusCode.OK )
			return null;

		    string content = ReadContent( stream );
		    if ( content.IsXml() )
			serverInfo = content.LoadObjectFromString<WebServerInfo>( false );
		    return serverInfo;
		}
	    }
	    catch ( Exception exception )
	    {
		// Failures are logged and not rethrown, so callers see null rather than an exception.
		AppServices.ErrorLogger.Log( exception );
	    }
	    return serverInfo;
	}

	static string ReadContent( Stream stream )
	{
	    string content;
	    using( StreamReader reader = new StreamReader( stream ) )
		content = reader.ReadToEnd();
	    return content;
	}

	HttpWebRequest CreateRequest( string url, string method )
	{
	    HttpWebRequest request = (HttpWebRequest)WebRequest.Create( url );
	    request.ContentType = StringTable.ReadString(573838);
	    request.Method = method;
	    return request;
	}
    }
}
