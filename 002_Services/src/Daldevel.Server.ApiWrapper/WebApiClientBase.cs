using System;
using System.Net;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Newtonsoft.Json;
using RestSharp;

namespace Daldevel.Server.ApiWrapper
{
	/// <summary>
	/// JSON web API client shared by the server clients (Remote Desktop Manager Server, Remote Desktop Manager Online):
	/// every call is a request to {base url}{operation} that answers with a result envelope (<see cref="BaseResultEntity"/>).
	/// Calls without arguments are GET requests; calls with arguments are POST requests carrying the arguments as a JSON object.
	/// A server that cannot be reached raises a <see cref="WebException"/>; an HTTP error answer gives an envelope with an error result.
	/// </summary>
	public abstract class WebApiClientBase
	{
		/// <summary>
		/// Header carrying the session key of the login with every call.
		/// </summary>
		public const string SessionHeaderName = "SessionKey";

		/// <summary>
		/// Message of the envelope built for an answer refused because the client is not (or no longer) logged in.
		/// </summary>
		public const string AuthenticationFailedMessage = "Authentication failed";

		private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Include,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			DateTimeZoneHandling = DateTimeZoneHandling.Utc
		};

		private readonly RestClient restClient;

		protected WebApiClientBase(string baseUrl)
		{
			if (string.IsNullOrEmpty(baseUrl))
			{
				throw new ArgumentException("The server address is empty.", "baseUrl");
			}

			BaseUrl = NormalizeUrl(baseUrl);
			restClient = new RestClient(BaseUrl);
			restClient.CookieContainer = new CookieContainer();
			restClient.Timeout = 60000;
			restClient.Proxy = WebRequest.DefaultWebProxy;
		}

		public string BaseUrl { get; private set; }

		/// <summary>
		/// Set when the user cancelled the login: the owner stops calling the server.
		/// </summary>
		public bool UserCanceled { get; set; }

		/// <summary>
		/// Session key of the current login; empty before a login and after a log out.
		/// </summary>
		public string SessionKey { get; protected set; }

		protected T Get<T>(string operation) where T : BaseResultEntity, new()
		{
			return Execute<T>(new RestRequest(operation, Method.GET));
		}

		protected T Post<T>(string operation, object arguments) where T : BaseResultEntity, new()
		{
			var request = new RestRequest(operation, Method.POST);
			request.AddParameter("application/json", JsonConvert.SerializeObject(arguments, JsonSettings), ParameterType.RequestBody);
			return Execute<T>(request);
		}

		/// <summary>
		/// The address with one slash between its parts (a server address ending with a slash followed by an API path
		/// starting with one gives two) and a slash at the end.
		/// </summary>
		private static string NormalizeUrl(string url)
		{
			int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
			int start = schemeEnd < 0 ? 0 : schemeEnd + 3;
			string path = url.Substring(start);
			while (path.Contains("//"))
			{
				path = path.Replace("//", "/");
			}

			url = url.Substring(0, start) + path;
			return url.EndsWith("/", StringComparison.Ordinal) ? url : url + "/";
		}

		private T Execute<T>(RestRequest request) where T : BaseResultEntity, new()
		{
			request.AddHeader("Accept", "application/json");
			if (!string.IsNullOrEmpty(SessionKey))
			{
				request.AddHeader(SessionHeaderName, SessionKey);
			}

			IRestResponse response = restClient.Execute(request);

			if (response.ResponseStatus != ResponseStatus.Completed)
			{
				string message = string.Format("The server {0} could not be reached ({1}): {2}", BaseUrl, request.Resource, response.ErrorMessage ?? response.ResponseStatus.ToString());
				WebExceptionStatus status = response.ResponseStatus == ResponseStatus.TimedOut ? WebExceptionStatus.Timeout : WebExceptionStatus.ConnectFailure;
				throw new WebException(message, response.ErrorException, status, null);
			}

			int statusCode = (int)response.StatusCode;
			if (statusCode >= 200 && statusCode < 300 && !string.IsNullOrEmpty(response.Content))
			{
				try
				{
					T result = JsonConvert.DeserializeObject<T>(response.Content, JsonSettings);
					if (result != null)
					{
						return result;
					}
				}
				catch (JsonException ex)
				{
					return new T { Result = SaveResult.Error, ErrorMessage = "The server answered with an unexpected content: " + ex.Message };
				}
			}

			if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
			{
				return new T { Result = SaveResult.LoginRequired, ErrorMessage = AuthenticationFailedMessage };
			}

			return new T
			{
				Result = SaveResult.Error,
				ErrorMessage = string.Format("{0} {1}", statusCode, response.StatusDescription).Trim()
			};
		}
	}
}
